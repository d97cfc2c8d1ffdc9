/*
 * Declares a MonoBehaviour component that has no members or behavior.
 */
using UnityEngine;

public class Glow : MonoBehaviour
{
    
}
