// Stands in for the in-house framework's manager base class (missing from the project).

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
