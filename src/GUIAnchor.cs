/*
 * Names the four screen corners a GUI element can anchor to.
 */
using UnityEngine;

public enum GUIAnchor{
	LowerLeft,
	LowerRight,
	TopLeft,
	TopRight
}
