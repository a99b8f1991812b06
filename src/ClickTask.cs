using UnityEngine;
using Obdeto;

public class ClickTask : MonoBehaviour
{
    [SerializeField]
    InteractableObject interactableObject;

    private void Start()
    {
        // At start reset interactable object so at the start of scene player could not interact yet with it
        interactableObject.enabled = false;
    }
    /// <summary>
    /// Pauses the timeline until ContinueTimeline runs. The object is enabled and activated, but it
    /// is not highlighted.
    /// </summary>
    public void EnableInteractableObject()
    {
        // When timeline pause trigger, pause the timeline. This would be used after dialogue has given hint to player to interact with object. Just because dialogue should happend first.
        TimelineManager.Instance.PauseTimeline();
        interactableObject.enabled = true;
        interactableObject.gameObject.SetActive(true);
        UISoundManager.instance.PlayObjectHighlightSound();
    }
    /// <summary>
    /// Same as EnableInteractableObject, except that the highlight is shown first, before the
    /// object is activated.
    /// </summary>
    public void EnableAndShowInteractableObject()
    {
        TimelineManager.Instance.PauseTimeline();
        interactableObject.enabled = true;
        interactableObject.ShowHighlight();
        interactableObject.gameObject.SetActive(true);
        UISoundManager.instance.PlayObjectHighlightSound();
    }

    /// <summary>
    /// Resumes playback and hides the object again, so a later enable call can reuse it.
    /// </summary>
    public void ContinueTimeline()
    {
        TimelineManager.Instance.ResumeTimeline();
        interactableObject.enabled = false;
        interactableObject.gameObject.SetActive(false);
    }
}
