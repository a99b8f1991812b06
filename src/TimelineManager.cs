/*
 * Scene singleton that steps through a list of PlayableDirectors and runs the actions sent by
 * ActionButton. Worker movement is passed on as static events that WorkManager handles. Minigame
 * pauses the director, and completion events from RadioTask and SignTask resume it. Every executed
 * action ends by closing the PlayerUI dialogue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

public class TimelineManager : MonoBehaviour
{
    private static TimelineManager instance;

    /// <summary>
    /// Found in Start whatever the inspector holds. StartTimeline relies on it, so it must not be
    /// called before Start.
    /// </summary>
    [SerializeField] private LocalizationMute localizationMute;

    [SerializeField] private List<PlayableDirector> directorList;
    [SerializeField] private int currentDirectorIndex = 0;
    private TimeMachineBehaviour currentDialogue;
    [SerializeField] private PlayableDirector currentDirector;

    [SerializeField] private TeleportManager teleportManager;

    public static TimelineManager Instance { get => instance; }
    public TimeMachineBehaviour CurrentDialogue { get => currentDialogue; set => currentDialogue = value; }
    public PlayableDirector CurrentDirector { get => currentDirector; set => currentDirector = value; }

    /// <summary>
    /// WorkManager subscribes to both events, so they can be raised without any reference to the
    /// worker.
    /// </summary>
    public static UnityAction<Vector3, Quaternion> moveWorkerEvent;
    public static UnityAction<Vector3, Quaternion> teleportWorkerEvent;

    private PlayerUI _playerUI;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // A director assigned in the inspector starts as soon as the scene wakes, before any
        // StartTimeline call.
        if (CurrentDirector != null)
        {
            CurrentDirector.Play();
        }

        _playerUI = FindObjectOfType<PlayerUI>();
    }

    // Start is called before the first frame update
    void Start()
    {
        localizationMute = FindObjectOfType<LocalizationMute>();
    }

    private void OnEnable()
    {
        ActionButton.executeActionEvent += ExecuteAction;
        RadioTask.radioTaskDoneEvent += ResumeTimeline;
        SignTask.signTaskDoneEvent += ResumeTimeline;
    }

    private void OnDisable()
    {
        ActionButton.executeActionEvent -= ExecuteAction;
        RadioTask.radioTaskDoneEvent -= ResumeTimeline;
        SignTask.signTaskDoneEvent -= ResumeTimeline;

    }

    /// <summary>
    /// Jumps the current director back to the given time, such as the current dialogue's
    /// CustomClipStart, and resumes only if its graph is still valid.
    /// </summary>
    private void RepeatClip(double time)
    {
        CurrentDirector.time = time;

        // Check state of PlayableGraph to avoid errors
        if (CurrentDirector.playableGraph.IsValid())
        {
            CurrentDirector.Resume();
        }
    }

    private void Move(Vector3 position, Quaternion rotation)
    {
        moveWorkerEvent?.Invoke(position, rotation);
    }

    private void Teleport(Vector3 position, Quaternion rotation)
    {
        teleportWorkerEvent?.Invoke(position, rotation);
    }

    private void ActivateTeleportPoint(int index)
    {
        teleportManager.ActivateTeleport(index);
    }

    private void EndGame()
    {
        _playerUI.OpenEndGameMenu();
    }

    /// <summary>
    /// Play next timeline track that is set in timeline manager.
    /// </summary>
    public void StartTimeline()
    {
        // The index is increased before it is used, so entry 0 is treated as already played. For
        // example, with three directors and index 0 this plays entry 1. Once the index reaches the
        // end nothing starts, but each further call still increases it.
        currentDirectorIndex++;
        if (currentDirectorIndex < directorList.Count)
        {
            CurrentDirector = directorList[currentDirectorIndex];
            CurrentDirector.Play();
            // Applies the language muting to the director that just started.
            localizationMute.MuteGroup();
        }
    }

    public void PauseTimeline()
    {
        if (CurrentDirector.playableGraph.IsValid())
        {
            CurrentDirector.Pause();
        }
    }

    public void ResumeTimeline()
    {
        // Check state of PlayableGraph to avoid errors
        if (CurrentDirector.playableGraph.IsValid())
        {
            CurrentDirector.Resume();
        }
    }

    /// <summary>
    /// Execute given action from ActionButton.
    /// </summary>
    /// <param name="action">The action to execute.</param>
    public void ExecuteAction(ActionCommand action)
    {
        switch (action.ActionType)
        {
            case ActionCommandType.RepeatClip:
                // Uses CurrentDialogue, which has to be set beforehand by whatever assigns it.
                RepeatClip(CurrentDialogue.CustomClipStart);
                break;
            case ActionCommandType.ContinueTimeline:
                ResumeTimeline();
                break;
            case ActionCommandType.NextTimeline:
                StartTimeline();
                break;
            // Move both sends the worker to a target and activates the teleport point at the given
            // index in TeleportManager.
            case ActionCommandType.Move:
                Move(action.TargetPosition, action.TargetRotation);
                ActivateTeleportPoint(action.TeleportPointIndex);
                break;
            case ActionCommandType.Minigame:
                PauseTimeline();
                break;
            case ActionCommandType.Teleport:
                Teleport(action.TargetPosition, action.TargetRotation);
                break;
            case ActionCommandType.EndGame:
                EndGame();
                break;
            default:
                break;
        }

        // Runs after every action type, including unknown ones, so the dialogue always closes.
        _playerUI.CloseDialogue();
    }
}
