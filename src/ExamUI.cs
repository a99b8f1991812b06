/*
 * Runs the end-of-task exam panel. ActivateExam picks one of seven exam objects by task and makes
 * it current, and CheckAnswers asks each question in that exam to check itself. Two methods leave
 * through scene loads. Enabling the panel locks player movement and, in VR, moves the player UI in
 * front of the camera, while Start fills the header with the current task name. Awake caches the
 * PlayerUI that OnEnable relies on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExamUI : MonoBehaviour
{
	[SerializeField] Exam currentExam;
	[SerializeField] GameObject questionPrefab, riftGuide, buttonCheck, buttonNext;
	[SerializeField] Transform questionContainer;
	[SerializeField] Text headerText;

    [SerializeField] Exam surveyingExam, drillingExam, chargingExam, blastingExam, loadingExam, scalingExam, groundSupportExam;

    bool inFinnish;
	PlayerUI _playerUI;

	private void Awake()
	{
        inFinnish = LocalizationManager.Instance.CurrentLanguage == "fi" ? true : false;
        _playerUI = FindObjectOfType<PlayerUI>();
    }

	void Start()
	{
		UpdateHeader();
	}

	void OnEnable()
	{
		if(GameManager.Instance.IsInVR)
		{
			_playerUI.SetVRPosition();
		}

		// Passing true also searches inactive objects for the PlayerMovement whose movement is
		// locked.
		FindObjectOfType<PlayerMovement>(true)._lockMovement = true;
    }

	void UpdateHeader()
	{
		headerText.text = GameManager.Instance.GetCurrentTaskName();
	}

	public void CheckAnswers()
	{
		Obdeto.UISoundManager.instance.PlayButtonClickSound();
		
		// currentExam must already be set, in the inspector or by ActivateExam, before this runs.
		foreach (var question in currentExam.ExamQuestions)
		{
			question.CheckAnswer();
		}

		// Hiding the check button stops the answers from being checked a second time.
		buttonCheck.SetActive(false);
	}

	public void ReturnToMenu()
	{
        Obdeto.UISoundManager.instance.PlayMenuCloseSound();
        SceneManager.LoadScene("MainMenu");
    }
	public void Next(string sceneName)
	{
        Obdeto.UISoundManager.instance.PlayButtonClickSound();
        SceneManager.LoadScene(sceneName);
    }

	public void ActivateExam(Task task)
	{
        // A task with no case leaves currentExam and all exam objects as they were.
        switch(task)
        {
            case Task.Measurement:
                currentExam = surveyingExam;
                surveyingExam.gameObject.SetActive(true);
                break;

            case Task.Drilling:
                currentExam = drillingExam;
                drillingExam.gameObject.SetActive(true);
                break;

            case Task.Charging:
                currentExam = chargingExam;
                chargingExam.gameObject.SetActive(true);
                break;

            case Task.Blasting:
                currentExam = blastingExam;
                blastingExam.gameObject.SetActive(true);
                break;

            case Task.LoadingTransport:
                currentExam = loadingExam;
                loadingExam.gameObject.SetActive(true);
                break;

            case Task.Scaling:
                currentExam = scalingExam;
                scalingExam.gameObject.SetActive(true);
				break;

			case Task.GroundControl:
				currentExam = groundSupportExam;
				groundSupportExam.gameObject.SetActive(true);
                break;
        }
    }
}
