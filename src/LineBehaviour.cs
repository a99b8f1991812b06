/*
 * Playable behaviour holding one audio clip, set on each LineClip.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class LineBehaviour : PlayableBehaviour
{
    [SerializeField] private AudioClip lineAudio;
    public AudioClip LineAudio { get => lineAudio; set => lineAudio = value; }
}
