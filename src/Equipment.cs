/// <summary>
/// Protective equipment items, from helmet and goggles through gloves, boots and fall protection.
/// </summary>
public enum Equipment
{
    Helmet,
    SafetyGoggles,
    HearingProtection,
    FaceMask,
    Gloves,
    Boots,
    FallProtection
}
