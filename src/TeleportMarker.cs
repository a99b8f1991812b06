/// <summary>
/// Six teleport marker slots, First through Sixth, with ordinals zero to five.
/// </summary>
public enum TeleportMarker
{
    First,
    Second,
    Third,
    Fourth,
    Fifth,
    Sixth
}
