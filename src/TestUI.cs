/*
 * At Start, clones testObjectBase once for each entry in the TestObjectSO. It fills each clone's
 * question and its answers or images, shuffles its buttons and shows it in the container.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestUI : MonoBehaviour
{
    [SerializeField] GameObject container;
    [SerializeField] TestObjectSO testObject;
    [SerializeField] GameObject testObjectBase;
    List<TestObject> testObjects;
	[SerializeField] GameObject endButtonsContainer;
    // Start is called before the first frame update
    void Start()
    {
        CreateTestObjects();
    }

    void CreateTestObjects()
	{
        foreach (var item in testObject.answers)
        {
            GameObject go = Instantiate(testObjectBase);
            // Setting transform.parent keeps the clone's world position rather than its local
            // layout.
            go.transform.parent = container.transform;
            TestObject test = go.GetComponent<TestObject>();
            test.questionText.text = item.question;
            test.SetAnswerCount(item.useImages ? item.answerImages.Length : item.answers.Length);
            test.IsUsingImages(item.useImages);
            if (item.useImages)
            {
                // Entries need at least two answers or images. With only two, the third slot gets
                // null or an empty string, and SetAnswerCount hides it.
                test.SetImages(item.answerImages[0], item.answerImages[1], item.answerImages.Length < 3 ? null : item.answerImages[2]);
            }
            else
            {
                test.SetAnswerTexts(item.answers[0], item.answers[1], item.answers.Length < 3 ? "" : item.answers[2]);
            }
            test.RandomizeButtonOrder();

            // Activating here shows the clone even when testObjectBase is kept inactive.
            go.SetActive(true);
        }
		endButtonsContainer.transform.SetAsLastSibling();
    }

    public void ReturnToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void LoadScene(string sceneName)
	{
        SceneManager.LoadScene(sceneName);
    }
}
