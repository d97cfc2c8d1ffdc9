using System;

/// <summary>
/// Delegate для передачи параметра.
/// </summary>
public delegate void Sender<T>(T parameter);

/// <summary>
/// Delegate для передачи параметров (реализован для двух параметров).
/// </summary>
public delegate void Sender<T1,T2>(T1 parameter1, T2 parameter2);
