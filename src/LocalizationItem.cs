/*
 * One translation entry: a key plus its Finnish, English and Swedish text.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationItem
{
    public string key;
    [TextArea(1, 20)]
    public string fi;
    [TextArea(1, 20)]
    public string en;
    [TextArea(1, 20)]
    public string sv;
}
