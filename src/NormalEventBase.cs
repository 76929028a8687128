/// <summary>
/// An event ticked by NormalEventContainer; Run returns true when the event is finished.
/// </summary>
public abstract class NormalEventBase
{
    public abstract bool Run(float SecTime);
}
