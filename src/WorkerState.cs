/// <summary>
/// Worker states, Idle or Move, with ordinals zero and one.
/// </summary>
public enum WorkerState
{
    Idle,
    Move
}
