/*
 * Timeline marker notification storing a clip start time; its id is always a default PropertyName.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;


public class TimeMachineMarker : Marker, INotification
{
    double clipStart;
    public PropertyName id { get { return new PropertyName(); } }

    public double ClipStart { get => clipStart; set => clipStart = value; }
}
