/// <summary>
/// Selectable languages, fi and en, with ordinals zero and one.
/// </summary>
public enum Language
{
    fi,
    en
}
