/// <summary>
/// The characters that can be referred to: player, workManager, worker and toke.
/// </summary>
public enum Character
{
    player,
    workManager,
    worker,
    toke
}
