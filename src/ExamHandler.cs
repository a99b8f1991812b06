/*
 * Opens the exam chosen in ExamControl when the scene starts. It passes that Task to ExamUI and to
 * GameManager right away, and switches the ExamUI object on only at the end of the frame.
 */
using System.Collections;
using UnityEngine;

public class ExamHandler : MonoBehaviour
{
    [SerializeField] private ExamUI examUI;

    private void Start()
    {
        // Set UI active next frame to avoid update order issues
        StartCoroutine(SetExamUIActive());
        ActivateSelectedExam();
    }

    private void ActivateSelectedExam()
    {
        examUI.ActivateExam(ExamControl.Instance.SelectedExam);
        // Setting CurrentTask here makes GameManager.GetCurrentTaskName report the exam's task.
        GameManager.Instance.CurrentTask = ExamControl.Instance.SelectedExam;
    }

    private IEnumerator SetExamUIActive()
    {
        yield return new WaitForEndOfFrame();
        examUI.gameObject.SetActive(true);
    }
}
