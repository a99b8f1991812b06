/*
 * Pauses the timeline with a menu-open sound on start. It resumes the timeline and hides the notes
 * panel when either controller raises its close-notes event. Subscriptions follow OnEnable and
 * OnDisable, so a disabled object ignores those events.
 */
using UnityEngine;
using Obdeto;

public class OpenNotesTask : MonoBehaviour
{
    [SerializeField]
    GameObject openNotesPanel;

    PlayerUI _playerUI;

    private void Start()
    {
        ShowNotesPanel();

        _playerUI = FindObjectOfType<PlayerUI>();
    }

    private void OnEnable()
    {
        PlayerController.closeNotesClickEvent += CloseNotesPanel;
        VRController.closeNotesClickEvent += CloseNotesPanel;
    }
    private void OnDisable()
    {
        PlayerController.closeNotesClickEvent -= CloseNotesPanel;
        VRController.closeNotesClickEvent -= CloseNotesPanel;
    }
    public void CloseNotesPanel()
    {
        UISoundManager.instance.PlayMenuCloseSound();
        TimelineManager.Instance.ResumeTimeline();
        openNotesPanel.SetActive(false);
    }

    public void ShowNotesPanel()
    {
        UISoundManager.instance.PlayMenuOpenSound();
        TimelineManager.Instance.PauseTimeline();
       
    }

    public void OpenNotesClicked()
    {
        // Closes only while the player's note canvas is hidden; _playerUI is looked up in Start,
        // so this requires Start to have run.
        if (_playerUI.NoteCanvas.enabled == false)
        {
            CloseNotesPanel();
        }
    }
}
