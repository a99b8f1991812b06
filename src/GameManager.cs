/*
 * Scene singleton holding session state: whether VR is running, the player's height, the current
 * Task, and the objects to switch when the game ends. Awake detects VR and finds the PlayerUI,
 * then Start uses both to move the UI into VR placement. GetCurrentTaskName turns CurrentTask into
 * display text through LocalizationManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.XR;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    private PlayableDirector currentDirector;

    private PlayerUI _playerUI;

    private bool isInVR;
    /// <summary>
    /// Defaults to 1.7 until something sets PlayerHeight.
    /// </summary>
    private float playerHeight = 1.7f;

    [SerializeField] private Task currentTask;
    [SerializeField] private List<GameObject> gameEndHideObjects;
    [SerializeField] private List<GameObject> gameEndShowObjects;

    public static GameManager Instance { get => instance; }
    public bool IsInVR { get => isInVR; set => isInVR = value; }
    public float PlayerHeight { get => playerHeight; set => playerHeight = value; }
    public Task CurrentTask { get => currentTask; set => currentTask = value; }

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

        // VR counts only when XR is enabled and at least one XR display subsystem is actually
        // running; enabled XR with no running display leaves isInVR false.
        isInVR = XRSettings.enabled && XRIsPresent();

        _playerUI = FindObjectOfType<PlayerUI>();
    }

    private void Start()
    {
        if (isInVR)
        {
            if (_playerUI != null)
            {
                _playerUI.SetVRPosition();
            }
            else
            {
                Debug.LogWarning("Player UI instance not found, VR UI may not work correctly!");
            }
        }
    }

    // Check if VR HMD exist
    bool XRIsPresent()
    {
        List<UnityEngine.XR.XRDisplaySubsystem> displaySubsystems = new List<UnityEngine.XR.XRDisplaySubsystem>();
        SubsystemManager.GetInstances<UnityEngine.XR.XRDisplaySubsystem>(displaySubsystems);

        if (displaySubsystems.Exists(subsystem => subsystem.running))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Get current task as a localized name
    /// </summary>
    /// <returns>Localized name of current task name</returns>
    public string GetCurrentTaskName()
    {
        string taskName = "";
        // Some keys differ from the enum names: Measurement looks up "_surveying" and
        // GroundControl looks up "_groundSupport". A key that is absent from the loaded table
        // comes back unchanged from GetLocalization.
        switch (CurrentTask)
        {
            case Task.Measurement:
                taskName = LocalizationManager.Instance.GetLocalization("_surveying");
                break;
            case Task.Drilling:
                taskName = LocalizationManager.Instance.GetLocalization("_drilling");
                break;
            case Task.Charging:
                taskName = LocalizationManager.Instance.GetLocalization("_charging");
                break;
            case Task.Blasting:
                taskName = LocalizationManager.Instance.GetLocalization("_blasting");
                break;
            case Task.LoadingTransport:
                taskName = LocalizationManager.Instance.GetLocalization("_loadingTransport");
                break;
            case Task.Scaling:
                taskName = LocalizationManager.Instance.GetLocalization("_scaling");
                break;
            case Task.GroundControl:
                taskName = LocalizationManager.Instance.GetLocalization("_groundSupport");
                break;
            default:
                break;
        }
        // A Task with no case here yields an empty string.
        return taskName;
    }

    /// <summary>
    /// The hide list is processed first and the show list second, so an object placed in both lists
    /// ends up active.
    /// </summary>
    public void EndGame()
    {
        foreach (GameObject go in gameEndHideObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in gameEndShowObjects)
        {
            go.SetActive(true);
        }
    }
}
