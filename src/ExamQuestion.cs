using UnityEngine;

/// <summary>
/// Just an interface of sorts for exam questions and their inherited classes.
/// </summary>
public class ExamQuestion : MonoBehaviour
{
	/// <summary>
	/// Base class for exam questions: subclasses override shuffling, answer selection and checking,
	/// and the order is shuffled once at Start.
	/// </summary>
	void Start()
	{
		RandomizeButtonOrder();
	}

	protected virtual void RandomizeButtonOrder()
	{}

	public virtual void SelectAnswer(int value)
	{}

	public virtual void CheckAnswer()
	{}
}
