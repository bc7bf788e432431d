/*
 * Plain containers for mesh and skinning arrays; a copy of either struct shares the same array
 * references.
 */
using UnityEngine;

public struct MeshParameters
{
	public Vector3[] vertices;
	public Vector2[] uv;
	public Vector2[] uv2; 
	public Vector3[] normals;
	public Vector4[] tangents;
	public Color[]   colors;
	public int[] triangles;
	public BoneWeight[] boneWeights;
	public Matrix4x4[] bindPoses;
}

public struct SkinParameters
{
	public Matrix4x4[] bindPoses;
	public BoneWeight[] weights;
	public Transform[] bones;
}
