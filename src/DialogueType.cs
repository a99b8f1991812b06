/// <summary>
/// Two dialogue kinds, action and ongoing, with ordinals zero and one.
/// </summary>
public enum DialogueType
{
    action,
    ongoing
}
