/*
 * Asset holding one choice line; reading Line returns the stored key passed through
 * LocalizationManager, while setting it stores the raw value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ActionCommand", menuName = "Dialogue/ActionCommandSO")]
[System.Serializable]
public class ActionCommandSO : ExpandableScriptableObject
{
    [SerializeField]
    private string line;

    public string Line
    {
        get { return LocalizationManager.Instance.GetLocalization(line); }
        set { line = value; }
    }
}
