/*
 * One exam question with three text options chosen by buttons. SelectAnswer plays a click sound,
 * stores the choice and highlights it. CheckAnswer locks the buttons and shows the markers. Option
 * index 0, paired with correct1, is the correct answer.
 */
using UnityEngine;
using UnityEngine.UI;
using Obdeto;

public class TextExamQuestion : ExamQuestion
{
    [SerializeField] private Text question, option1, option2, option3;
    [SerializeField] private Button button1, button2, button3;
    [SerializeField] private GameObject select1, select2, select3, correct1, incorrect2, incorrect3, textAnswers;

    /// <summary>
    /// Stays -1 until an option is chosen, and CheckAnswer shows all markers in that case.
    /// </summary>
    int _selectedAnswer = -1;

    protected override void RandomizeButtonOrder()
    {
        // Range(1, 4) gives positions 1 to 3, so sibling index 0 is never used as a target. Each
        // later move can shift an option placed before it.
        option1.transform.SetSiblingIndex(Random.Range(1, 4));
        option2.transform.SetSiblingIndex(Random.Range(1, 4));
        option3.transform.SetSiblingIndex(Random.Range(1, 4));
    }

    public override void SelectAnswer(int value)
    {
        // The click sound plays even for a value outside 0 to 2, which highlights nothing.
        UISoundManager.instance.PlayButtonClickSound();

        _selectedAnswer = value;
        switch (_selectedAnswer)
        {
            case 0:
                select1.SetActive(true);
                select2.SetActive(false);
                select3.SetActive(false);
                break;
            case 1:
                select1.SetActive(false);
                select2.SetActive(true);
                select3.SetActive(false);
                break;
            case 2:
                select1.SetActive(false);
                select2.SetActive(false);
                select3.SetActive(true);
                break;
            default:
                break;
        }
    }

    public override void CheckAnswer()
    {
        // Disabling the buttons stops the answer from changing after it is checked.
        button1.interactable = button2.interactable = button3.interactable = false;

        select1.SetActive(false);
        select2.SetActive(false);
        select3.SetActive(false);

        // correct1 is shown in every handled case, and with no answer all three markers appear.
        // For 1 and 2, the matching incorrect marker is added.
        switch (_selectedAnswer)
        {
            case -1:
                correct1.SetActive(true);
                incorrect2.SetActive(true);
                incorrect3.SetActive(true);
                break;
            case 0:
                correct1.SetActive(true);
                break;
            case 1:
                correct1.SetActive(true);
                incorrect2.SetActive(true);
                break;
            case 2:
                correct1.SetActive(true);
                incorrect3.SetActive(true);
                break;
            default:
                break;
        }
    }
}
