using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Notes : MonoBehaviour
{
    // Card holders which we disable and enable depending on which task we are at the moment
    // There should be as many leftCards as there are paragraphs on notebook page on each task
    // And as much right cards as leftCards + 1

    [SerializeField]
    List<GameObject> bookMarkLeftObjects;

    [SerializeField]
    List<GameObject> bookMarkRightObjects;

    // Main title of the notebook page
    [SerializeField]
    Text mainTitle;

    // The note text which gets updated when notebookMarker starts
    [SerializeField]
    List<Text> noteTextList;

    // Start is called before the first frame update
    void Start()
    {
        // Enable only the saticky notes player has already completed
        SetBookMarkPanels();

        // Set the task name at main title
        SetMainTitle();
    }

    // Bookmarks control the layouts. As soon as the next bookmark appears, it will be disabled.
    private void SetBookMarkPanels()
    {
        // Left cards show the tasks already reached. With CurrentTask cast to 2, indices 0 and 1
        // are active and the rest are hidden.
        for (int i = 0; i < bookMarkLeftObjects.Count; i++)
        {
            int completedTasksThisRun = (int)GameManager.Instance.CurrentTask;

            if (completedTasksThisRun > i)
            {
                bookMarkLeftObjects[i].SetActive(true);
            }
            else
            {
                bookMarkLeftObjects[i].SetActive(false);
            }
        }
        
        // Right cards are the complement. With the same value 2, indices 2 and up are active, so
        // each index shows exactly one side where both lists have it.
        for (int i = 0; i < bookMarkRightObjects.Count; i++)
        {
            int completedTasksThisRun = (int)GameManager.Instance.CurrentTask;

            if (completedTasksThisRun <= i)
            {
                bookMarkRightObjects[i].SetActive(true);
            }
            else
            {
                bookMarkRightObjects[i].SetActive(false);
            }
        }
    }

    // This involves the task name: DrillTask etc. Change that enum to readable string
    private void SetMainTitle()
    {
        mainTitle.text = GameManager.Instance.GetCurrentTaskName();
    }

    // Set rand whatever text is being passed
    public void SetText(string text)
    {
        for (int i = 0; i < noteTextList.Count; i++)
        {
            if (!noteTextList[i].gameObject.activeSelf)
            {
                noteTextList[i].text = "-" + text;
                noteTextList[i].gameObject.SetActive(true);
                return;
            }
        }
    }
}
