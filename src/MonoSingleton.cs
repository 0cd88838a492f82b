using UnityEngine;

/// <summary>
/// Get answers with the instance the scene holds, or with a new object holding one when there is
/// none. It does not wait for Start, which some singletons hide.
/// </summary>
public class MonoSingleton<T> : MonoBase where T : MonoSingleton<T>
{
    private static T instance;

    public static T Get
    {
        get
        {
            if (instance == null)
            {
                instance = (T)Object.FindObjectOfType(typeof(T));
            }
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
