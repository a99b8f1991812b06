/// <summary>
/// Text casing options: normal, capitalized, lowercase or uppercase.
/// </summary>
public enum TextTransformType
{    
    Normal,
    Capitalize,
    Lowercase,
    Uppercase,
}
