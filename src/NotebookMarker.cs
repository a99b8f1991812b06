/*
 * Timeline marker carrying a notebook line, which NotebookMark returns localized. The flags
 * property turns the two inspector booleans into Retroactive and TriggerOnce and combines them
 * with bitwise OR, so both, either or neither can be set.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

public class NotebookMarker : Marker, INotification, INotificationOptionProvider
{
    [Space(10)]
    [SerializeField]
    bool retroactive = false;
    [SerializeField]
    bool emitOnce = false;

    public PropertyName id { get { return new PropertyName(); } }

    [SerializeField]
    string notebookMark = "";

    public string NotebookMark
    {
        get { return LocalizationManager.Instance.GetLocalization(notebookMark); }
        set { notebookMark = value; }
    }
    public NotificationFlags flags
    {
        get { return (retroactive ? NotificationFlags.Retroactive : default(NotificationFlags)) |
                (emitOnce ? NotificationFlags.TriggerOnce : default(NotificationFlags));  }
    }
 
}
