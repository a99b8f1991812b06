/*
 * One quiz item with three answer buttons in a text set and three in an image set, where button 1
 * of each set is always the correct answer. Callers such as TestUI set the answer count, the mode
 * and the texts or images, then shuffle the buttons; Start wires the clicks. Any click reveals the
 * correct marker, adds the matching incorrect marker for a wrong pick, and disables every button,
 * so the item can be answered only once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestObject : MonoBehaviour
{
    public Text  questionText;

    public GameObject textButtonContainer;
    public GameObject imageButtonContainer;

    public Button textButton1;
    public Button textButton2;
    public Button textButton3;
    public Text textButton_text1;
    public Text textButton_text2;
    public Text textButton_text3;

    public Button imageButton1;
    public Button imageButton2;
    public Button imageButton3;

    public GameObject correctMarker, incorrectMarker1, incorrectMarker2;
    public GameObject correctMarkerImage, incorrectMarkerImage1, incorrectMarkerImage2;

    void Start()
    {
        textButton1.onClick.AddListener(CorrectAnswer);
        textButton2.onClick.AddListener(IncorrectAnswer1);
        textButton3.onClick.AddListener(IncorrectAnswer2);

        imageButton1.onClick.AddListener(CorrectAnswer);
        imageButton2.onClick.AddListener(IncorrectAnswer1);
        imageButton3.onClick.AddListener(IncorrectAnswer2);
    }
    
    public void RandomizeButtonOrder()
    {
        // Each button in turn moves to a random sibling index from 0 to 2, since the int overload
        // of Range excludes its upper bound, and this shifts the others. For example, starting
        // from children 1, 2, 3, indices 2, 0, 0 leave the order 3, 2, 1.
        textButton1.transform.SetSiblingIndex(UnityEngine.Random.Range(0, 3));
        textButton2.transform.SetSiblingIndex(UnityEngine.Random.Range(0, 3));
        textButton3.transform.SetSiblingIndex(UnityEngine.Random.Range(0, 3));

        imageButton1.transform.SetSiblingIndex(UnityEngine.Random.Range(0, 3));
        imageButton2.transform.SetSiblingIndex(UnityEngine.Random.Range(0, 3));
        imageButton3.transform.SetSiblingIndex(UnityEngine.Random.Range(0, 3));
    }

    public void SetAnswerCount(int count)
    {
        // Only the third button pair is ever hidden, and only for counts below 3; nothing here
        // activates it again.
        if(count < 3)
		{
            textButton3.gameObject.SetActive(false);
            imageButton3.gameObject.SetActive(false);
		}
	}

    public void SetAnswerTexts(string answer1, string answer2, string answer3)
	{
        textButton_text1.text = answer1;
        textButton_text2.text = answer2;
        textButton_text3.text = answer3;
	}

    public void SetImages(Sprite image1, Sprite image2, Sprite image3)
	{
        imageButton1.image.sprite = image1;
        imageButton2.image.sprite = image2;
        imageButton3.image.sprite = image3;
	}

    public void IsUsingImages(bool value)
	{
        if(value)
		{
            textButtonContainer.SetActive(false);
            imageButtonContainer.SetActive(true);
		}
		else
		{
            textButtonContainer.SetActive(true);
            imageButtonContainer.SetActive(false);
		}
	}

    private void CorrectAnswer()
    {
        correctMarker.SetActive(true);
        correctMarkerImage.SetActive(true);
        DisableAllButtons();
    }

    /// <summary>
    /// A wrong pick still shows the correct marker, so the right answer appears next to the chosen
    /// wrong one.
    /// </summary>
    private void IncorrectAnswer1()
    {
        correctMarker.SetActive(true);
        correctMarkerImage.SetActive(true);

        incorrectMarker1.SetActive(true);
        incorrectMarkerImage1.SetActive(true);
        DisableAllButtons();
    }

    private void IncorrectAnswer2()
    {
        correctMarker.SetActive(true);
        correctMarkerImage.SetActive(true);

        incorrectMarker2.SetActive(true);
        incorrectMarkerImage2.SetActive(true);
        DisableAllButtons();
    }

    /// <summary>
    /// Both sets are locked, so switching between text and image mode cannot allow a second answer.
    /// </summary>
    private void DisableAllButtons()
	{
        textButton1.interactable = false;
        textButton2.interactable = false;
        textButton3.interactable = false;

        imageButton1.interactable = false;
        imageButton2.interactable = false;
        imageButton3.interactable = false;
    }
}
