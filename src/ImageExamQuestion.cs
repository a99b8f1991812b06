/*
 * One exam question answered by choosing one of three image buttons. SelectAnswer records the
 * choice and highlights it. CheckAnswer locks every button, clears the highlights and shows the
 * result markers. The correct answer is always index 0, the one tied to imgCorrect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageExamQuestion : ExamQuestion
{
    [SerializeField] private Button button1, button2, button3, image1, image2, image3;
    [SerializeField] private GameObject imgCorrect, imgIncorrect1, imgIncorrect2, imgSelect1, imgSelect2, imgSelect3, imageAnswers;

    /// <summary>
    /// -1 means nothing has been selected yet, and CheckAnswer treats that value as its own case.
    /// </summary>
    int _selectedAnswer = -1;

    protected override void RandomizeButtonOrder()
    {
        // Each image is moved in turn to a random sibling index from 0 to 2, so a later move can
        // shift an image placed earlier.
        image1.transform.SetSiblingIndex(Random.Range(0, 3));
        image2.transform.SetSiblingIndex(Random.Range(0, 3));
        image3.transform.SetSiblingIndex(Random.Range(0, 3));
    }

    public override void SelectAnswer(int value)
    {
        _selectedAnswer = value;
        switch (_selectedAnswer)
        {
            case 0:
                imgSelect1.SetActive(true);
                imgSelect2.SetActive(false);
                imgSelect3.SetActive(false);
                break;
            case 1:
                imgSelect1.SetActive(false);
                imgSelect2.SetActive(true);
                imgSelect3.SetActive(false);
                break;
            case 2:
                imgSelect1.SetActive(false);
                imgSelect2.SetActive(false);
                imgSelect3.SetActive(true);
                break;
            default:
                break;
        }
    }

    public override void CheckAnswer()
    {
        button1.interactable = button2.interactable = button3.interactable = false;
        image1.interactable = image2.interactable = image3.interactable = false;

        imgSelect1.SetActive(false);
        imgSelect2.SetActive(false);
        imgSelect3.SetActive(false);

        // imgCorrect appears in every handled case. Choosing 1 or 2 also shows the matching wrong
        // marker, and no choice shows all three. Any value outside -1 to 2 shows nothing.
        switch (_selectedAnswer)
        {
            case -1:
                imgCorrect.SetActive(true);
                imgIncorrect1.SetActive(true);
                imgIncorrect2.SetActive(true);
                break;
            case 0:
                imgCorrect.SetActive(true);
                break;
            case 1:
                imgCorrect.SetActive(true);
                imgIncorrect1.SetActive(true);
                break;
            case 2:
                imgCorrect.SetActive(true);
                imgIncorrect2.SetActive(true);
                break;
            default:
                break;
        }
    }
}
