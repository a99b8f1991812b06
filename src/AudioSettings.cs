/*
 * Restores four mixer volumes from PlayerPrefs on start and keeps them in step with four UI
 * sliders. Each setter takes a linear slider value, converts it to decibels for the mixer
 * parameter of the same name, then writes all four values back to prefs. The mixer is loaded in
 * Start, and the setters use _audioMixer directly, so Start must run before any setter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AudioSettings : MonoBehaviour
{
    AudioMixer _audioMixer;

    private float _masterVolume, _musicVolume, _sfxVolume, _dialogueVolume;

    [SerializeField]
    Slider _masterSlider;

    [SerializeField]
    Slider _musicSlider;

    [SerializeField]
    Slider _sfxSlider;

    [SerializeField]
    Slider _dialogueSlider;

    private void Start()
    {
        //Set Audio mixer variable
        _audioMixer = Resources.Load("AudioMixer") as AudioMixer;

        // LoadSettings runs only after the mixer is loaded because it writes to the mixer as well
        // as to the sliders.
        LoadSettings();
    }

    private void LoadSettings()
    {

        // get all the slider values from prefs. Prefs will load default values to be 1
        _masterVolume = PlayerPrefs.GetFloat("Master", 1f);
        _musicVolume = PlayerPrefs.GetFloat("Music", 1f);
        _sfxVolume = PlayerPrefs.GetFloat("Sfx", 1f);
        _dialogueVolume = PlayerPrefs.GetFloat("Dialogue", 1f);

        _masterSlider.value = _masterVolume;
        _musicSlider.value = _musicVolume;
        _sfxSlider.value = _sfxVolume;
        _dialogueSlider.value = _dialogueVolume;

        // Linear gain becomes decibels as 20 times log10: 1 gives 0 dB, 0.5 about -6 dB, 0.1 gives
        // -20 dB.
        _audioMixer.SetFloat("Master", Mathf.Log10(_masterVolume) * 20);
        _audioMixer.SetFloat("Music", Mathf.Log10(_musicVolume) * 20);
        _audioMixer.SetFloat("Sfx", Mathf.Log10(_sfxVolume) * 20);
        _audioMixer.SetFloat("Dialogue", Mathf.Log10(_dialogueVolume) * 20);
    }

    public void SetMasterVolume(Slider slider)
    {
        // Update value
        _masterVolume = slider.value;
        // Call this to make sure when change to other scene sound will remain on that level
        _audioMixer.SetFloat("Master", Mathf.Log10(_masterVolume) * 20);

        SaveSettings();
    }

    public void SetMusicVolume(Slider slider)
    {
        _musicVolume = slider.value;
        _audioMixer.SetFloat("Music", Mathf.Log10(_musicVolume) * 20);

        SaveSettings();
    }

    public void SetSfxVolume(Slider slider)
    {
        _sfxVolume = slider.value;
        _audioMixer.SetFloat("Sfx", Mathf.Log10(_sfxVolume) * 20);

        SaveSettings();
    }

    public void SetDialogueVolume(Slider slider)
    {
        _dialogueVolume = slider.value;
        _audioMixer.SetFloat("Dialogue", Mathf.Log10(_dialogueVolume) * 20);

        SaveSettings();
    }

    /// <summary>
    /// All four values are written every time, not only the changed one, and then Save flushes the
    /// prefs to disk.
    /// </summary>
    private void SaveSettings()
    {
        PlayerPrefs.SetFloat("Master", _masterVolume);
        PlayerPrefs.SetFloat("Music", _musicVolume);
        PlayerPrefs.SetFloat("Sfx", _sfxVolume);
        PlayerPrefs.SetFloat("Dialogue", _dialogueVolume);
        PlayerPrefs.Save();
    }
}
