/*
 * Shows and hides a notes container and an in-game menu container by setting their active state,
 * with no toggling or sounds.
 */
using UnityEngine;

public class UIFlat : MonoBehaviour
{
    [SerializeField] GameObject _notesContainer, _ingameMenuContainer;

    //notes
    public void OpenNotes()
	{
        _notesContainer.SetActive(true);
	}

	public void CloseNotes()
	{
        _notesContainer.SetActive(false);
    }

    //ingame menu
    public void OpenIngameMenu()
    {
        _ingameMenuContainer.SetActive(true);
    }

    public void CloseIngameMenu()
    {
        _ingameMenuContainer.SetActive(false);
    }
}
