/*
 * Pauses a timeline at equipment markers and shows the matching protective gear object until the
 * user resumes. At Start it gathers every InteractableObject below it, inactive ones included, and
 * looks up the EquipmentTrack among the current director's root tracks. When a marker notification
 * arrives, the timeline is paused, one gear object is activated and a highlight sound plays.
 * ContinueTimeline later hides all gathered interactables and resumes playback.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class EquipmentTask : MonoBehaviour, INotificationReceiver
{
    InteractableObject[] interactableObjects;
    TrackAsset _equipmentTrack;

    [SerializeField] GameObject _helmet, _safetyGoggles, _hearingProtection, _faceMask, _gloves, _boots, _fallprotection;

    void Start()
    {
        // Passing true includes inactive children, so objects that start hidden are still in the
        // array that ContinueTimeline hides.
        interactableObjects = GetComponentsInChildren<InteractableObject>(true);

        GetEquipmentTrack();
    }

    public void OnNotify(Playable origin, INotification notification, object context)
    {
        if(notification is EquipmentMarker marker)
        {
            TimelineManager.Instance.PauseTimeline();
            ActivateEquipment(marker.equipment);
            Obdeto.UISoundManager.instance.PlayObjectHighlightSound();
        }
    }

    private void GetEquipmentTrack()
    {
        PlayableAsset activeAsset = TimelineManager.Instance.CurrentDirector.playableAsset;
        // The cast throws if the director holds a playable asset that is not a TimelineAsset.
        TimelineAsset timelineAsset = (TimelineAsset)activeAsset;
        var trackAssets = timelineAsset.GetRootTracks();

        foreach (TrackAsset trackAsset in trackAssets)
        {
            // Exact type comparison: only the first root track whose type is EquipmentTrack itself
            // is kept, and the field stays null if there is none.
            if (trackAsset.GetType() == typeof(EquipmentTrack))
            {
                _equipmentTrack = trackAsset;
                return;
            }
        }
    }

    public void ContinueTimeline()
    {
        foreach (InteractableObject interactableObject in interactableObjects)
        {
            interactableObject.gameObject.SetActive(false);
        }

        TimelineManager.Instance.ResumeTimeline();
    }


    /// <summary>
    /// A value with no case here activates nothing.
    /// </summary>
    private void ActivateEquipment(Equipment equipment)
    {
        switch(equipment)
        {
            case Equipment.Helmet:
                _helmet.SetActive(true);
                break;

            case Equipment.SafetyGoggles:
                _safetyGoggles.SetActive(true);
                break;

            case Equipment.HearingProtection:
                _hearingProtection.SetActive(true);
                break;

            case Equipment.FaceMask:
                _faceMask.SetActive(true);
                break;

            case Equipment.Gloves:
                _gloves.SetActive(true);
                break;

            case Equipment.Boots:
                _boots.SetActive(true);
                break;

            case Equipment.FallProtection:
                _fallprotection.SetActive(true);
                break;
        }
    }
}
