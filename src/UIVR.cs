/*
 * Opens and closes a notes container and an in-game menu container through SetActive, the same way
 * UIFlat does.
 */
using UnityEngine;

public class UIVR : MonoBehaviour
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
