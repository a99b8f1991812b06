/*
 * Moves the VR player by fading the screen in, moving the transform while it is dark, fading back
 * out and then refreshing the player UI's VR position. Player-requested teleports are gated by a
 * flag, so further requests are ignored until the sequence ends. Timeline-driven moves also set
 * rotation, wait longer at each step and do not check that flag.
 */
using UnityEngine;
using UnityEngine.Timeline;
using Obdeto;

public class VRMovement : MonoBehaviour
{
    private VRScreenFade _screenFade;
    private Vector3 _targetPos;
    private bool _canTeleport = true;
    private PlayerUI _playerUI;

    public TeleportSound _teleportSound;

    void Start()
    {
        //Get The Screen Fade Script
        _screenFade = FindObjectOfType<VRScreenFade>();
        _playerUI = FindObjectOfType<PlayerUI>();
    }

    public void TeleportPlayer(Vector3 position)
    {
        if (_canTeleport)
        {
            _teleportSound?.PlayTeleportSound();
            // The flag is cleared here and set again only at the end of the coroutine, so requests
            // made mid-sequence are dropped rather than queued.
            _canTeleport = false;
            _targetPos = position;
            StartCoroutine(Teleport());
        }
    }

    private System.Collections.IEnumerator Teleport()
    {
        _screenFade.FadeIn();
        yield return new WaitForSeconds(0.26f);
        transform.position = _targetPos;
        yield return new WaitForSeconds(0.1f);
        _screenFade.FadeOut();
        yield return new WaitForSeconds(0.26f);
        _canTeleport = true;
        _playerUI.SetVRPosition();
    }

    public void TeleportPlayerTimeline(Vector3 targetPos, Quaternion targetRot)
    {
        _teleportSound?.PlayTeleportSound();
        StartCoroutine(TeleportPlayerTimelineCoroutine(targetPos, targetRot));
    }

    private System.Collections.IEnumerator TeleportPlayerTimelineCoroutine(Vector3 targetPos, Quaternion targetRot)
    {
        _screenFade.FadeIn();
        yield return new WaitForSeconds(.5f);
        transform.position = targetPos;
        transform.rotation = targetRot;
        yield return new WaitForSeconds(0.25f);
        _screenFade.FadeOut();
        yield return new WaitForSeconds(.5f);
        // This also reopens player teleporting, even if no player teleport was running.
        _canTeleport = true;
        _playerUI.SetVRPosition();
    }
}
