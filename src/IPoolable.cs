/*
 * Pool contract for a component T, with Init, Pick, Return and ResetObject, and IsReadyToPick
 * reporting pick readiness.
 */
using System;
using UnityEngine;

public interface IPoolable<T> where T : Component
{
    T Object { get; }

    Transform cachedTransform { get; }
    bool IsVisible { get; }

    void Init();
    void Pick();
    void Return();
    bool IsReadyToPick();
    void ResetObject();
}
