using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the translations file into a key-to-text dictionary for a single language and tells
/// listeners when the texts change.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    /// <summary>
    /// Resolved under Resources/Localization/, without a file extension.
    /// </summary>
    private static string fileName = "translations";

    private string currentLanguage = "fi";
    /// <summary>
    /// The order of these codes is exposed through Languages.
    /// </summary>
    private string[] languages = { "fi", "en", "sv" };

    public Dictionary<string, string> LocalizedTextDictionary { get => localizedText; }
    public static string FileName { get => fileName; }
    public Language SelectedLanguage { get => selectedLanguage; }
    public string CurrentLanguage { get => currentLanguage; }
    public string[] Languages { get => languages; }


    [SerializeField] private Language selectedLanguage;

    private static LocalizationManager instance;

    /// <summary>
    /// Static, so subscribers stay registered across scene loads and manager instances.
    /// </summary>
    public static UnityAction OnUpdateLocalizationTexts;

    public static LocalizationManager Instance
    {
        get
        {
            // Finds an object already in the scene first. If there is none, it creates one so
            // callers never receive null, and logs the setup error.
            if (instance == null)
            {
                instance = FindObjectOfType<LocalizationManager>();

                if (!instance)
                {
                    instance = new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
                    DontDestroyOnLoad(instance.gameObject);

                    Debug.LogError("There needs to be one active LocalizationManager in the scene");
                }
            }

            // Loads Finnish on demand for the first access outside the start scene. In start
            // scenes the language is expected to be chosen explicitly before loading.
            if (instance.LocalizedTextDictionary == null)
            {
                if (!SceneManager.GetActiveScene().name.StartsWith("start_scene"))
                {
                    instance.LoadLocalizedText("fi");
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Is LocalizationManager loaded and ready?
    /// </summary>
    public bool IsReady { get => isReady; set => isReady = value; }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // Fired before any text is loaded, so listeners can read keys back from GetLocalization at
        // this point.
        OnUpdateLocalizationTexts?.Invoke();

        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Load localized data for texts from files
    /// </summary>
    /// <param name="language">Eg. fi, en or sv</param>
    public void LoadLocalizedText(string language = "fi")
    {
        // Replaced rather than cleared, so references taken earlier from LocalizedTextDictionary
        // keep the old texts.
        localizedText = new Dictionary<string, string>();

        TextAsset data = Resources.Load("Localization/" + fileName) as TextAsset;

        if (data != null)
        {
            LocalizationData localizationData = JsonUtility.FromJson<LocalizationData>(data.ToString());

            for (int i = 0; i < localizationData.items.Count; i++)
            {
                string text = "";
                LocalizationItem item = localizationData.items[i];

                // The first occurrence of a key wins; later duplicates are skipped with a warning
                // rather than throwing on Add.
                if (localizedText.ContainsKey(item.key))
                {
                    Debug.LogWarning($"Localization file contains key multiple times: " + item.key);
                    continue;
                }

                // An unknown code falls back to Finnish, then English. Swedish falls back to
                // English and then Finnish, so it can still end up empty only when all three
                // fields are empty.
                switch (language)
                {
                    case "fi":
                        text = item.fi;
                        // Fallback to english if field is empty
                        if (string.IsNullOrEmpty(text))
                        {
                            text = item.en;
                        }
                        break;
                    case "en":
                        text = item.en;
                        // Fallback to finnish if field is empty
                        if (string.IsNullOrEmpty(text))
                        {
                            text = item.fi;
                        }
                        break;
                    case "sv":
                        text = item.sv;
                        // Fallback to english if field is empty
                        if (string.IsNullOrEmpty(text))
                        {
                            text = item.en;
                        }
                        // Fallback to finnish if field is empty
                        if (string.IsNullOrEmpty(text))
                        {
                            text = item.fi;
                        }
                        break;
                    default:
                        text = item.fi;
                        // Fallback to english if field is empty
                        if (string.IsNullOrEmpty(text))
                        {
                            text = item.en;
                        }
                        break;
                }

                localizedText.Add(item.key, text);
            }

            // Set only when the file loads. If it is missing, the previous language code stays.
            currentLanguage = language;
        }
        else
        {
            Debug.LogError("File not present");
        }

        // Set even when the file is missing, so IsReady means a load was attempted, not that texts
        // exist.
        isReady = true;
    }

    /// <summary>
    /// Get translated text
    /// </summary>
    /// <param name="key">Unique key for translation text</param>
    /// <returns>Translated text, if not found returns the key</returns>
    public string GetLocalization(string key)
    {
        // A missing key returns the key itself, which makes untranslated entries visible in the
        // UI.
        string result = key;
        if (localizedText != null && localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }

        return result;
    }

    /// <summary>
    /// Get translated text with variables
    /// </summary>
    /// <param name="key">Unique key for translation text</param>
    /// <param name="args">Insert variables to translation text</param>
    /// <returns>Translated text, if not found returns the key</returns>
    public string GetLocalization(string key, params object[] args)
    {
        // Uses string.Format placeholders. For example, "Task {0}" with 3 becomes "Task 3". Braces
        // in a translation that don't match the args throw FormatException.
        return string.Format(GetLocalization(key), args);
    }

    /// <summary>
    /// Any language other than en loads the Finnish texts, but selectedLanguage still records the
    /// requested value for LineTrack muting.
    /// </summary>
    public void ChangeLanguage(Language language)
    {
        string lang = "fi";
        if (language == Language.en)
        {
            lang = "en";
        }

        selectedLanguage = language;
        LoadLocalizedText(lang);
        // Fired after loading so subscribers read the new texts.
        OnUpdateLocalizationTexts?.Invoke();
    }
}
