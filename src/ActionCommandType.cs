/// <summary>
/// Kinds of action commands: clip and timeline control, movement, minigames, teleporting, triggers
/// and ending the game.
/// </summary>
public enum ActionCommandType
{
    RepeatClip,
    ContinueTimeline,
    NextTimeline,
    Move,
    Minigame,
    Teleport,
    EndGame,
    Trigger
}
