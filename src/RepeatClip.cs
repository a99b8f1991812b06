using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;


public class RepeatClip : MonoBehaviour
{
    PlayableDirector director;
    [SerializeField]
    TimeMachineBehaviour currentDialogue;

    double startTime;

    private void Start()
    {
        director = GetComponent<PlayableDirector>();
    }

    // When help dialogue starts, set start time to notebooks bookmark start time
    public void SetStartTime()
    {
        startTime = director.time;
    }
    // Time machine sets the correct start and end times to different clips to be able to repeat the desired clip.
    // For dialogues this clip is called HelpDialogue so the name of it is easy to find. Same convention expected with other timeline clips.
    public void Repeat()
    {
     
        // Jumps back to the time captured by SetStartTime. Without a prior call, startTime is 0,
        // the timeline start.
        director.time = startTime;
        
        // Resume is called only while the director's graph is valid.
        if (director.playableGraph.IsValid())
        {
            director.Resume();
        }
    }
}
