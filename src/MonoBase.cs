using System;
using UnityEngine;

/// <summary>
/// Base of the game's scripts. Listeners added here are dropped once the object is destroyed.
/// </summary>
public class MonoBase : MonoBehaviour
{
    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected void AddListener(string name, Action<EventInfo> listener)
    {
        Notification.AddListener(name, listener, this);
    }
}
