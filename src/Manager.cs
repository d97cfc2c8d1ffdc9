/*
 * Abstract base that requires each manager component to provide Init.
 */
using UnityEngine;

public abstract class Manager : MonoBehaviour
{
  
    public abstract void Init();
}
