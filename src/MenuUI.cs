using UnityEngine;
using Obdeto;

public class MenuUI : MonoBehaviour
{
    [SerializeField] private GameObject playMenuContainer;
    [SerializeField] private GameObject settingsContainer;
    [SerializeField] private Transform vrTransform;
    [SerializeField] private Canvas _canvas;
    
    void Start()
    {
        if (GameManager.Instance.IsInVR)
        {
            SetVRPosition();
        }
    }

    public void PlayButtonOnClicked()
    {
        playMenuContainer.SetActive(true);
        settingsContainer.SetActive(false);
        UISoundManager.instance.PlayButtonClickSound();
    }

    public void SettingsButtonOnClicked()
    {
        playMenuContainer.SetActive(false);
        settingsContainer.SetActive(true);
        UISoundManager.instance.PlayMenuOpenSound();
    }

    public void ExitButtonOnClicked()
    {
        UISoundManager.instance.PlayButtonClickSound();
#if UNITY_EDITOR
        UnityEditor.EditorApplication.isPlaying = false;
#else
        Application.Quit();
#endif
    }

    /// <summary>
    /// Set the canvas to WorldSpace and place it in front of the player in VR
    /// </summary>
    public void SetVRPosition()
    {
        _canvas.renderMode = RenderMode.WorldSpace;
        _canvas.transform.localScale = Vector3.one / 500;
        _canvas.transform.position = vrTransform.position;
        _canvas.transform.rotation = vrTransform.rotation;
    }
}
