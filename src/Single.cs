/// <summary>
/// One lazily created instance per T, shared by Single&lt;T&gt; and BaseManager&lt;T&gt;.
/// </summary>
public class Single<T> where T : class, new()
{
    private static T _Instance;

    public static T m_Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new T();
            }
            return _Instance;
        }
    }

    public static T GetInstance()
    {
        return m_Instance;
    }
}
