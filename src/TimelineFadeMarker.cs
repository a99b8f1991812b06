/*
 * Timeline marker telling a receiver which fade to run and for how many seconds.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class TimelineFadeMarker : Marker, INotification
{
    public PropertyName id { get; }

    public enum FadeType { FadeIn, FadeOut, EndFade };

    public FadeType fadeType;
    public float fadeTime = 0.25f;
}
