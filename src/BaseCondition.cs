/// <summary>
/// Parameterless predicate delegate; callers get a bool test without passing any state.
/// </summary>
public delegate bool BaseCondition();
