/// <summary>
/// Delegates returning a T, either with no input or from one T1 parameter.
/// </summary>
public delegate T SendObject<T> ();

public delegate T SendObject<T, T1> (T1 parameter);
