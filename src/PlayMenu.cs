/*
 * Main-menu actions: open a scene by name, or store the chosen task as the selected exam and load
 * the Tests scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Obdeto;

public class PlayMenu : MonoBehaviour
{
    public void OpenScene(string sceneName)
    {
        UISoundManager.instance.PlayButtonClickSound();
        SceneManager.LoadScene(sceneName);
    }


    public void TestButtonOnClicked(int taskId)
    {
        UISoundManager.instance.PlayButtonClickSound();
        // The int is cast straight to Task, so it must match one of that enum's values.
        ExamControl.Instance.SelectedExam = (Task)taskId;
        SceneManager.LoadScene("Tests");

    }
}
