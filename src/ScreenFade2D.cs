using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a full screen UI Image by alpha. In VR the panel is disabled and VRScreenFade is used
/// instead.
/// </summary>
public class ScreenFade2D : MonoBehaviour
{
    /// <summary>
    /// Duration used by the FadeIn and FadeOut overloads that take no time.
    /// </summary>
    private float _fadeTime = 0.25f;
    private Image _panel;

    /// <summary>
    /// This function changes the alpha of the panel to the value of "level"
    /// </summary>
    private void SetAlpha(float level)
    {
        // Color is a struct, so it is copied, changed and assigned back. Writing _panel.color.a
        // directly does not compile.
        Color temp = _panel.color;
        temp.a = level;
        _panel.color = temp;
    }

    private void Start()
    {
        _panel = GetComponent<Image>();
        if (GameManager.Instance.IsInVR)
        {
            _panel.enabled = false;
        }
        else
        {
            // On a flat screen the scene fades in from black when it loads.
            FadeOut();
        }
    }
    /// <summary>
    /// This function is a coroutine used to smoothly change the alpha of the panel over time using Lerp
    /// </summary>
    private IEnumerator Fade(float startAlpha, float endAlpha)
    {
        // Set up timer
        float elapsedTime = 0;
        float curAlpha = startAlpha;

        // While the timer is less than the set fade time adjust the alpha of the panel using Lerp 
        while (elapsedTime < _fadeTime)
        {
            // Starting a fade does not stop one already running. Both write the alpha each frame
            // until each ends.
            elapsedTime += Time.deltaTime;
            // Clamp01 makes the last step land exactly on endAlpha when elapsed overshoots. For
            // example, a 0.25 second fade at 0.1 second frames gives t = 0.4, 0.8, 1.0.
            curAlpha = Mathf.Lerp(startAlpha, endAlpha, Mathf.Clamp01(elapsedTime / _fadeTime));
            SetAlpha(curAlpha);
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// This function starts a coroutine that blacks out the screen
    /// </summary>
    public void FadeIn()
    {
        // Start the coroutine making the screen black
        StartCoroutine(Fade(0, 1));
    }

    /// <summary>
    /// This function starts a coroutine that makes clears the screen
    /// </summary>
    public void FadeOut()
    {
        // Start the coroutine making the screen clear
        StartCoroutine(Fade(1, 0));
    }

    /// <summary>
    /// This function is a coroutine used to smoothly change the alpha of the panel over time using Lerp with a custom time
    /// </summary>
    private IEnumerator Fade(float startAlpha, float endAlpha, float fadeTime)
    {
        // Set up timer
        float elapsedTime = 0;
        float curAlpha = startAlpha;

        // While the timer is less than the set fade time adjust the alpha of the panel using Lerp 
        while (elapsedTime < fadeTime)
        {
            // With fadeTime 0 or less the loop body never runs and the alpha is left unchanged.
            elapsedTime += Time.deltaTime;
            curAlpha = Mathf.Lerp(startAlpha, endAlpha, Mathf.Clamp01(elapsedTime / fadeTime));
            SetAlpha(curAlpha);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// This function starts a coroutine that blacks out the screen with a custom fade time
    /// </summary>
    public void FadeIn(float time)
    {
        // Start the coroutine making the screen black
        StartCoroutine(Fade(0, 1, time));
    }

    /// <summary>
    /// This function starts a coroutine that makes clears the screen with a custom fade time
    /// </summary>
    public void FadeOut(float time)
    {
        // Start the coroutine making the screen clear
        StartCoroutine(Fade(1, 0, time));
    }
}
