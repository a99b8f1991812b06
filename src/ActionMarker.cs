/*
 * A Timeline marker that carries a list of ActionCommand entries for ActionReceiver, either to
 * show as a dialogue panel or to run directly, with its notification flags built from two
 * inspector toggles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class ActionMarker : Marker, INotification, INotificationOptionProvider
{
    [SerializeField] private bool showPanel = false;
    [SerializeField] private List<ActionCommand> actionCommand;
    [Space(10)]   
    [SerializeField] private bool retroactive;
    [SerializeField] private bool emitOnce;

    public bool ShowPanel { get => showPanel; set => showPanel = value; }
    public List<ActionCommand> ActionCommand { get => actionCommand; set => actionCommand = value; }
    public PropertyName id { get { return new PropertyName(); } }

    public NotificationFlags flags
    {
        // Each true toggle adds its flag; with both false the flags are empty.
        get { return (retroactive ? NotificationFlags.Retroactive : default(NotificationFlags)) | (emitOnce ? NotificationFlags.TriggerOnce : default(NotificationFlags)); }
    }
}
