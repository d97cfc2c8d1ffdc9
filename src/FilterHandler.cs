/// <summary>
/// Predicate over a single item of type T, returning a bool.
/// </summary>
public delegate bool FilterHandler<T>(T item);
