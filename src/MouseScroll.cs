/*
 * Callback delegate receiving one float scroll axis value from its caller.
 */
using UnityEngine;

public delegate void MouseScroll (float axis);
