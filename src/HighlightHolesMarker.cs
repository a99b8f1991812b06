/*
 * Timeline marker that carries the highlight color and an optional replacement mask texture.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class HighlightHolesMarker : Marker, INotification
{
    public Color32 color;
    public bool SetNewMask;
    public Texture newMask;

    //INotification interface
    public PropertyName id { get; }
}
