/// <summary>
/// Work tasks, declared from Measurement to GroundControl, with ordinals following that order.
/// </summary>
public enum Task
{
    Measurement,
    Drilling,
    Charging,
    Blasting,
    LoadingTransport,
    Scaling,
    GroundControl
}
