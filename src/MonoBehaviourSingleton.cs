/*
 * Generic base that gives each T one shared instance slot. The Instance getter returns the stored
 * object. If that object is empty or destroyed, it falls back to FindObjectOfType and may return
 * null when none exists. Subclasses can set Instance themselves, as InputHandler does in Awake.
 */
using UnityEngine;

public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Static fields in a generic class exist once per closed type, so each T has its own slot.
    /// </summary>
    private static SingletonObject<T> s_singleton_object = new SingletonObject<T>();

    public static T Instance
    {
        get
        {
            if (s_singleton_object == null)
            {
                s_singleton_object = new SingletonObject<T>();
            }

            return s_singleton_object.Instance;
        }

        protected set
        {
            s_singleton_object.Instance = value;
        }
    }
}

public class SingletonObject<T> where T : MonoBehaviour
{
    private T m_instance;

    public T Instance
    {
        get
        {
            // Unity's == treats destroyed objects as null, so a destroyed instance is replaced by
            // a fresh search.
            if (m_instance == null || m_instance.gameObject == null)
            {
                m_instance = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
            }

            return m_instance;
        }

        set
        {
            m_instance = value;
        }
    }
}
