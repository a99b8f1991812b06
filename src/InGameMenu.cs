/*
 * In-game menu actions: load the MainMenu scene, quit the application, or hide the menu's
 * container; the last two also play a UI sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Obdeto;

public class InGameMenu : MonoBehaviour
{
    [SerializeField]
    GameObject container;
    public void ReturnToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
    public void ExitGame()
    {
        UISoundManager.instance.PlayButtonClickSound();
        Application.Quit();
    }

    public void CloseMenu()
    {
        UISoundManager.instance.PlayMenuCloseSound();
        container.SetActive(false);
    }
}
