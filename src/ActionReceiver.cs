/*
 * Receives Timeline notifications and pauses the timeline; for an ActionMarker it then either
 * hands the commands to the player's dialogue panel or executes them in list order.
 */
using UnityEngine;
using UnityEngine.Playables;
using Obdeto;

public class ActionReceiver : MonoBehaviour, INotificationReceiver
{
    private PlayerUI _playerUI;

    private void Awake()
    {
        _playerUI = FindObjectOfType<PlayerUI>();
    }

    public void OnNotify(Playable origin, INotification notification, object context)
    {
        {
            // The pause comes before the type check, so notifications that are not ActionMarkers
            // still stop playback.
            TimelineManager.Instance.PauseTimeline();
            
            if (notification is ActionMarker marker)
            {
                if (marker.ShowPanel)
                {
                    UISoundManager.instance.PlayDialogueOptionsSound();
                    _playerUI.SetDialogueActionPanel(marker.ActionCommand);
                }
                else
                {
                    for (int i = 0; i < marker.ActionCommand.Count; i++)
                    {
                        TimelineManager.Instance.ExecuteAction(marker.ActionCommand[i]);
                    }
                }
            }
        }
    }
}
