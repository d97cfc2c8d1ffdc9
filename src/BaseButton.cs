/*
 * Declares a parameterless button callback and the seven button event kinds.
 */
using UnityEngine;

public delegate void BaseButtonEvent();

public enum BaseButtonEventType
{
	Drag,
	Click,
	MouseExit,
	MouseEnter,
	MouseUp,
	BeginDrag,
	EndDrag,
}
