/*
 * Wraps a private event so its holders can subscribe, unsubscribe, clear all listeners and raise
 * it; raising it with no listeners attached does nothing.
 */
using System;

public sealed class GameEvent
{
    public void AddListener(Action action)
    {
        _event += action;
    }

    public void RemoveListener(Action action)
    {
        _event -= action;
    }

    public void RemoveAllListeners(Action action)
    {
        _event = null;
    }

    public void RaiseEvent()
    {
        if (_event != null) _event();
    }

    private event Action _event;
}
