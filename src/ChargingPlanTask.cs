using UnityEngine;
using UnityEngine.UI;
using Obdeto;

public class ChargingPlanTask : MonoBehaviour
{
    [SerializeField]
    Button startChargingButton;

    [SerializeField]
    Button wrongPlanButton;

    private void Start()
    {
        // Want to make buttons so when you click "start charging" you can press charging doors on oposite sides so timeline ends and we go on working on next task.
        startChargingButton.onClick.AddListener(() => StartChargingButtonOnClicked());

        // When failing here you will end up in a endscene so don't care about the outcome of this task.
        wrongPlanButton.onClick.AddListener(() => WrongChargingPlanButtonOnClicked());
    }

    /// <summary>
    /// Both handlers play the click and resume the timeline.
    /// </summary>
    public void StartChargingButtonOnClicked()
    {
        UISoundManager.instance.PlayButtonClickSound();
        TimelineManager.Instance.ResumeTimeline();
    }
    /// <summary>
    /// Identical to the correct plan. Any different outcome has to come from the timeline itself,
    /// not from this script.
    /// </summary>
    public void WrongChargingPlanButtonOnClicked()
    {
        UISoundManager.instance.PlayButtonClickSound();
        TimelineManager.Instance.ResumeTimeline();
    }
}
