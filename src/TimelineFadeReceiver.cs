/*
 * Turns fade markers from a timeline into screen fades and ignores other notifications. On each
 * marker, GameManager.Instance.IsInVR chooses the VR or the desktop fader. The marker supplies
 * both the fade kind and its duration. An end fade also fades in, opens the end-game menu and ends
 * the game.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimelineFadeReceiver : MonoBehaviour, INotificationReceiver
{
    private ScreenFade2D _screenFade2D;
    private VRScreenFade _screenFadeVR;
    private PlayerUI _playerUI;

    private void Awake()
    {
        // Both faders and the UI are looked up only once, here, so they must already be in the
        // scene when this object wakes.
        _screenFade2D = FindObjectOfType<ScreenFade2D>();
        _screenFadeVR = FindObjectOfType<VRScreenFade>();
        _playerUI = FindObjectOfType<PlayerUI>();
    }
    public void OnNotify(Playable origin, INotification notification, object context)
    {
        if (notification is TimelineFadeMarker marker)
        {
            if (GameManager.Instance.IsInVR)
            {
                switch (marker.fadeType)
                {
                    case TimelineFadeMarker.FadeType.FadeIn:
                        _screenFadeVR.FadeIn(marker.fadeTime);
                        break;
                    case TimelineFadeMarker.FadeType.FadeOut:
                        _screenFadeVR.FadeOut(marker.fadeTime);
                        break;
                    case TimelineFadeMarker.FadeType.EndFade:
                        _screenFadeVR.FadeIn(marker.fadeTime);
                        // In VR the UI is positioned before the end menu opens; the desktop branch
                        // skips this step.
                        _playerUI.SetVRPosition();
                        _playerUI.OpenEndGameMenu();
                        GameManager.Instance.EndGame();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (marker.fadeType)
                {
                    case TimelineFadeMarker.FadeType.FadeIn:
                        _screenFade2D.FadeIn(marker.fadeTime);
                        break;
                    case TimelineFadeMarker.FadeType.FadeOut:
                        _screenFade2D.FadeOut(marker.fadeTime);
                        break;
                    case TimelineFadeMarker.FadeType.EndFade:
                        _screenFade2D.FadeIn(marker.fadeTime);
                        _playerUI.OpenEndGameMenu();
                        GameManager.Instance.EndGame();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
