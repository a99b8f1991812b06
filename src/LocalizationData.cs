/*
 * Root object for the translations JSON: a list of LocalizationItem entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class LocalizationData
{
    public List<LocalizationItem> items;
}
