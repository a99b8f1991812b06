/*
 * Asset pairing a speaking Character with one line; Line returns the stored key localized through
 * LocalizationManager, while setting it stores the raw key.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Dialogue", menuName = "Dialogue/DialogueSO")]
[System.Serializable]
public class DialogueSO : ExpandableScriptableObject
{
    [SerializeField]
    private Character character;

    [SerializeField]
    private string line;

    public string Line
    {
        get { return LocalizationManager.Instance.GetLocalization(line); }
        set { line = value; }
    }

    public Character Character { get => character; set => character = value; }
}
