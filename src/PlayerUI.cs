/*
 * Controls the player's canvas, which holds the notes, the in-game menu, the end-game menu and the
 * dialogue action panel, and plays open and close sounds. Every frame, Update switches the canvas
 * between a world-space panel in VR and a screen overlay otherwise. SetVRPosition places this
 * object level in front of the camera; Start, dialogue opening and other scripts call it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour
{
    [SerializeField] Canvas _canvas;
    [SerializeField] GameObject _ingameMenuContainer, _endGameContainer;
    [SerializeField] Canvas _noteCanvas;
    [SerializeField] Transform _cameraTransform;
    [SerializeField] DialogueActionPanel _dialogueActionPanel;

    public Canvas NoteCanvas
	{
		get { return _noteCanvas; }
		set { _noteCanvas = value; }
	}

	public void OpenNotes()
	{
		// Toggles the canvas. The sound then follows isActiveAndEnabled, which is also false while
		// the canvas object is inactive, so in that case the close sound plays.
		NoteCanvas.enabled = !NoteCanvas.enabled;

		if (NoteCanvas.isActiveAndEnabled)
		{
			Obdeto.UISoundManager.instance.PlayMenuOpenSound();
		}
		else
		{
			Obdeto.UISoundManager.instance.PlayMenuCloseSound();
		}
	}
	public void CloseNotes()
	{
		NoteCanvas.enabled = false;
        Obdeto.UISoundManager.instance.PlayMenuCloseSound();
    }

    public void OpenIngameMenu()
	{
		ChangeInGameMenuActivity();
	}

	public void CloseIngameMenu()
	{
        _ingameMenuContainer.SetActive(false);
        Obdeto.UISoundManager.instance.PlayMenuCloseSound();
    }

    public void OpenEndGameMenu()
    {
		_endGameContainer.SetActive(true);
        Obdeto.UISoundManager.instance.PlayMenuOpenSound();
    }

    public void ChangeDialogueActivity()
	{
		// Passes true only while the notes canvas is disabled.
		_dialogueActionPanel.ChangeActivity(!NoteCanvas.enabled);
	}

	public void CloseDialogue()
	{
		_dialogueActionPanel.ClosePanel();
	}

	private void Start()
	{
		SetVRPosition();
	}

	void Update()
	{
		if(GameManager.Instance.IsInVR)
		{
			_canvas.renderMode = RenderMode.WorldSpace;
			// A world-space scale of 1/500 is 0.002 per axis, so a canvas 1000 units wide spans 2
			// units.
			_canvas.transform.localScale = Vector3.one / 500;
		}
		else
		{
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            _canvas.transform.localScale = Vector3.one;
		}
	}

	void ChangeInGameMenuActivity()
	{
		// activeSelf is read after the toggle, so opening plays the open sound and closing plays
		// the close sound.
		_ingameMenuContainer.SetActive(!_ingameMenuContainer.activeSelf);

		if(!_ingameMenuContainer.activeSelf)
		{
			Obdeto.UISoundManager.instance.PlayMenuCloseSound();
		}
		else
		{
			Obdeto.UISoundManager.instance.PlayMenuOpenSound();
		}
	}

    public void SetVRPosition()
	{
        // Clearing x and z of the quaternion and normalizing it keeps the yaw, so the panel is
        // placed level even when the head tilts.
        Quaternion rotation = _cameraTransform.rotation;
        rotation.x = rotation.z = 0;
        rotation.Normalize();

        // The point is 2.5 units ahead along the level heading, at eye height; for example, a
        // camera at (0,1.6,0) facing +z gives (0,1.6,2.5).
        Vector3 position = _cameraTransform.position + rotation * Vector3.forward * 2.5f;
        position.y = _cameraTransform.position.y;
        Quaternion lookRotation = Quaternion.LookRotation(position - _cameraTransform.position);

        transform.position = position;
        transform.rotation = lookRotation;
    }

    public void SetDialogueActionPanel(List<ActionCommand> dialogueActions)
    {
        _dialogueActionPanel.OpenPanel(dialogueActions);
		ChangeDialogueActivity();

		SetVRPosition();
	}
}
