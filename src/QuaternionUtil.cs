/*
 * Names the choices for blending rotations, a weighted rotation entry for such blends, and the six
 * possible orders of euler axis rotations.
 */
using UnityEngine;

/// <summary>
/// Method that is used in determining the quaternion 'average'.
/// </summary>
public enum QuaternionInterpolationMode
{
	NoFlip,
	Average,
	Shortest,
	Longest,
	Cached,
	Slime,
}

public struct QuaternionInterpolationTarget
{
	public float weight;
	public Quaternion quaternion;
}

/// <summary>
/// Method that is used in determining the euler rotation order.
/// </summary>
public enum EulerRotationOrder
{
	XYZ,
	YZX,
	ZXY,
	XZY,
	YXZ,
	ZYX,
}
