/*
 * Three-argument form of GameEvent. RaiseEvent passes all three values to each listener in the
 * order they subscribed, and RemoveAllListeners clears every listener.
 */
using System;

public sealed class GameEvent<T1, T2, T3>
{
    public void AddListener(Action<T1, T2, T3> action)
    {
        _event += action;
    }

    public void RemoveListener(Action<T1, T2, T3> action)
    {
        _event -= action;
    }

    public void RemoveAllListeners(Action<T1, T2, T3> action)
    {
        _event = null;
    }

    public void RaiseEvent(T1 arg, T2 arg2, T3 arg3)
    {
        if (_event != null) _event(arg, arg2, arg3);
    }

    private event Action<T1, T2, T3> _event;
}
