/*
 * Singleton that survives scene loads and carries the chosen exam Task; ExamHandler reads
 * SelectedExam to open that exam and set GameManager's current task.
 */
using UnityEngine;

public class ExamControl : MonoBehaviour
{
    private static ExamControl instance;
    private Task selectedExam;

    public static ExamControl Instance { get => instance; }
    public Task SelectedExam { get => selectedExam; set => selectedExam = value; }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
