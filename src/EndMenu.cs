/*
 * Buttons on the end screen call these methods: two play a click sound and then load a scene, and
 * StartTest opens the exam panel in place of this menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndMenu : MonoBehaviour
{
    [SerializeField] GameObject examUI;

    // Start is called before the first frame update
    void Start()
    {
        
    }

	public void ReturnToMenu()
	{
        Obdeto.UISoundManager.instance.PlayButtonClickSound();
        // Loads by scene name, so a scene called MainMenu has to be in the build settings.
        SceneManager.LoadScene("MainMenu");
    }

    public void LoadScene(string sceneName)
    {
        Obdeto.UISoundManager.instance.PlayButtonClickSound();
        SceneManager.LoadScene(sceneName);
    }

    public void StartTest()
    {
        Obdeto.UISoundManager.instance.PlayMenuOpenSound();
        examUI.SetActive(true);
        gameObject.SetActive(false);
    }
}
