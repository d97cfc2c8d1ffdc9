/// <summary>
/// Delegates for a no-argument action and for conditions with or without an argument.
/// </summary>
public delegate void CoroutineAction();

public delegate bool CoroutineCondition();

public delegate bool CoroutineCondition<T>(T obj);
