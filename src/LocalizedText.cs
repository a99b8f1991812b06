/*
 * Fills a UI Text with the translation for a key and refreshes it whenever LocalizationManager
 * raises OnUpdateLocalizationTexts. The Localization property looks up the key and applies the
 * chosen case transform. SetText and GetText both go through that property.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    [SerializeField] private string key = "";
    [SerializeField] private TextTransformType transformType;

    /// <summary>
    /// Key for translation text
    /// </summary>
    public string Key { get => key; set => key = value; }
    public TextTransformType TransformType { get => transformType; set => transformType = value; }

    void OnEnable()
    {
        SetText();
        // Subscribing here and unsubscribing in OnDisable means only enabled components get
        // language-change updates.
        LocalizationManager.OnUpdateLocalizationTexts += SetText;
    }

    void OnDisable()
    {
        LocalizationManager.OnUpdateLocalizationTexts -= SetText;
    }

    public string Localization
    {
        get
        {
            // An empty key returns "" without calling the manager. A key with no translation
            // returns the key itself, which is then displayed.
            string text = key != "" ? LocalizationManager.Instance.GetLocalization(key) : "";
            if (text != "")
            {
                switch (transformType)
                {
                    case TextTransformType.Uppercase:
                        text = text.ToUpper();
                        break;
                    case TextTransformType.Lowercase:
                        text = text.ToLower();
                        break;
                    case TextTransformType.Capitalize:
                        // Capitalize uppercases only the first character, so "hello World" becomes
                        // "Hello World".
                        text = text.Substring(0, 1).ToUpper() + text.Substring(1);
                        break;
                    default:
                        break;
                }
            }
            return text;
        }
    }

    /// <summary>
    /// Set text for Unity UI Text component
    /// </summary>
    public void SetText()
    {
        string text = Localization;
        // An empty result leaves the current Text content in place.
        if (text != "")
        {
            GetComponent<Text>().text = text;
        }
    }

    /// <summary>
    /// Returns the text
    /// </summary>
    /// <returns>Translated text</returns>
    public string GetText()
    {
        return Localization;
    }
}
