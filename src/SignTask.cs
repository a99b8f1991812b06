/*
 * Runs a pick-the-right-object task. Until completion, each answer's InteractableObject is enabled
 * only while the task is active. Correct marks the task done, raises the shared static event and
 * plays sounds. After that, no answer is interactable, the wrong ones are hidden, and the first
 * one glides toward the target.
 */
using UnityEngine;
using UnityEngine.Events;
using Obdeto;

public class SignTask : MonoBehaviour
{
    public bool IsActive { get => _isActive; set => _isActive = value; }

    [SerializeField] private Transform _targetTransform;
    [Header("The first object is the correct answer")]
    [SerializeField] private GameObject[] _taskObjs;
    [SerializeField] private bool _isActive = false;
    private bool _completed = false;
    public static UnityAction signTaskDoneEvent;


    private void Update()
    {
        for(int i = 0; i < _taskObjs.Length; i++)
        {
            if (!_completed)
            {
                _taskObjs[i].GetComponent<InteractableObject>().enabled = _isActive;
            }
            else
            {
                _taskObjs[i].GetComponent<InteractableObject>().enabled = false;
                // Index 0 is the correct answer, so it stays visible.
                if (i > 0)
                {
                    _taskObjs[i].SetActive(false);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (!_completed){ return; }

        // Each physics step covers 5 percent of the remaining gap, so the object eases in without
        // a final snap.
        _taskObjs[0].transform.position = Vector3.Slerp(_taskObjs[0].transform.position, _targetTransform.position, 0.05f);
        _taskObjs[0].transform.rotation = Quaternion.Slerp(_taskObjs[0].transform.rotation, _targetTransform.rotation, 0.05f);
    }

    public void Correct()
    {
        if (!_isActive) { return; }

        _completed = true;
        signTaskDoneEvent?.Invoke();
        UISoundManager.instance.PlayButtonClickSound();
        UISoundManager.instance.PlayAnswerSound(true);
    }

    public void Incorrect()
    {
        // Unlike Correct, this has no active check, so the wrong-answer sounds play even while the
        // task is inactive.
        UISoundManager.instance.PlayButtonClickSound();
        UISoundManager.instance.PlayAnswerSound(false);
    }
}
