/// <summary>
/// Plain (non-component) singleton base: the first read of Instance creates the one T.
/// </summary>
public class SingleTon<T> where T : new()
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new T();
            }
            return m_instance;
        }
    }
}
