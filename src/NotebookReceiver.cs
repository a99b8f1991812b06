/*
 * Receives timeline notifications and, for NotebookMarker ones only, passes the localized mark
 * text to the assigned Notes component; all other notifications are ignored.
 */
using UnityEngine;
using UnityEngine.Playables;

public class NotebookReceiver : MonoBehaviour, INotificationReceiver
{
    [SerializeField]
    private Notes notebook;

    public void OnNotify(Playable origin, INotification notification, object context)
    {
        var marker = notification as NotebookMarker;

        if (marker != null && notebook != null)
        {
            notebook.SetText(marker.NotebookMark);
        }
    }
}
