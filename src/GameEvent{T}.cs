/*
 * One-argument form of GameEvent, used for payloads such as screen enums, scores and coins;
 * removing a listener that was never added leaves the list unchanged.
 */
using System;

public sealed class GameEvent<T>
{
    public void AddListener(Action<T> action)
    {
        _event += action;
    }

    public void RemoveListener(Action<T> action)
    {
        _event -= action;
    }

    public void RemoveAllListeners(Action<T> action)
    {
        _event = null;
    }

    public void RaiseEvent(T arg)
    {
        if (_event != null) _event(arg);
    }

    private event Action<T> _event;
}
