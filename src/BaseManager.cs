/// <summary>
/// The base of the game's managers: one shared instance each, through Single.
/// </summary>
public class BaseManager<T> : Single<T> where T : class, new()
{
    protected bool m_IsInit;

    public virtual bool Init(params object[] pParas)
    {
        m_IsInit = true;
        return true;
    }

    public virtual void Update(float SecTime)
    {
    }
}
