using UnityEngine;

/// <summary>
/// A MonoBehaviour of which one instance is reached through Instance: the first one that wakes up.
/// Init is called on every instance when it wakes up, before it becomes the Instance.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Init();
        if (Instance == null)
        {
            Instance = (T)this;
        }
    }

    public virtual void Init()
    {
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
