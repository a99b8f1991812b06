/*
 * Applies the saved language on start, defaulting to Finnish when none is stored, by calling the
 * same handlers the two language buttons use. Each handler switches LocalizationManager, shows
 * only its own highlight image and saves its code to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Obdeto;

public class LanguageSettings : MonoBehaviour
{
    [SerializeField]
    Image fiButtonHighlightImage;

    [SerializeField]
    Image enButtonHighlightImage;

    private void Start()
    {
        LoadLanguageSettings();
    }
    private void LoadLanguageSettings()
    {
        // Default as fi
        if(PlayerPrefs.GetString("language", "fi") == "fi")
        {
            // Because loading goes through the click handler, a click sound plays on start.
            FiButtonOnClicked();
        }
        else
        {
            EnButtonOnClicked();
        }

    }
    private void SaveSettings(string lang)
    {
        PlayerPrefs.SetString("language", lang);
        PlayerPrefs.Save();
    }

    public void FiButtonOnClicked()
    {
        UISoundManager.instance.PlayButtonClickSound();
        LocalizationManager.Instance.ChangeLanguage(Language.fi);
      
        fiButtonHighlightImage.enabled = true;
        enButtonHighlightImage.enabled = false;

        SaveSettings("fi");
    }

    public void EnButtonOnClicked()
    {
        UISoundManager.instance.PlayButtonClickSound();
        LocalizationManager.Instance.ChangeLanguage(Language.en);

        fiButtonHighlightImage.enabled = false;
        enButtonHighlightImage.enabled = true;

        SaveSettings("en");
    }
}
