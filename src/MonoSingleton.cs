/*
 * Each subclass T gets a static Instance, which is set in Awake and is null before any Awake runs.
 */
using UnityEngine;

//保证子类继承后, 依然为单例
public abstract class MonoSingleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get { return m_instance; }
    }

    protected virtual void Awake()
    {
        // Each later Awake overwrites the previous instance.
        m_instance = this as T;
    }
}
