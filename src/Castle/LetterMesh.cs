/*
 * Holds one character's quad: four corner vertices and UVs, an underline quad with its own UVs,
 * and a deltaX/deltaY offset. Vert and Underline add that offset when read, without changing the
 * stored arrays, so hit tests see the moved position.
 */
using UnityEngine;

namespace Castle
{
	public class LetterMesh
	{
		public TextDOM.TextNode node = null;
		public Vector3[] vert = new Vector3[4];
		public Vector3[] underline = new Vector3[4];
		public Vector2[] uv = new Vector2[4];
		public Vector2[] underlineuv = new Vector2[4];

		public int totalPosition;
		public int nodePosition;
		public int line;
		public char ch;
		public Rect characterVertInfo;

		public bool isUnderlined = false;

		public float width = 0.0f;
		public float topEdge;
		public int meshVert = 0;

		public bool superscript = false;
		public bool subscript = false;

		public float deltaX = 0.0f;
		public float deltaY = 0.0f;

		/// <summary>
		/// These are indices into vert, uv and underline; the hit tests read UpperLeft for the left
		/// and top edges and BottomRight for the right and bottom edges.
		/// </summary>
		public const int UpperLeft = 0;
		public const int UpperRight = 1;
		public const int BottomLeft = 2;
		public const int BottomRight = 3;
		
		public Vector3 Vert(int index) {
			return new Vector3 (vert [index].x + deltaX, vert [index].y + deltaY, vert [index].z);
		}

		public Vector3 Underline(int index) {
			return new Vector3 (underline [index].x + deltaX, underline [index].y + deltaY, underline [index].z);
		}

		public void setUV(Vector2[] list) {
			// Copies only when given exactly four UVs; any other length leaves uv unchanged.
			if (list.Length == 4) {
				for (int i = 0; i < 4; i++) {
					uv [i] = list [i];
				} //for loop
			} //if (list.Length == 4)
		} //public void setUV(Vector2[] list)

		public bool containsX(float x)
		{
			// The left edge is inclusive and the right edge exclusive: with UpperLeft.x 10,
			// BottomRight.x 20 and deltaX 5, x = 15 hits and x = 25 does not.
			return ((Vert (LetterMesh.UpperLeft).x <= x) && (x < Vert (LetterMesh.BottomRight).x));

		} //public bool containsX(float x)

		public bool containsY(float y)
		{
			// Treats y as growing upward, so the top is at least the bottom, and includes both
			// edges.
			return ((Vert (LetterMesh.UpperLeft).y >= y) && (y >= Vert (LetterMesh.BottomRight).y));
		} //public bool containsY(float y)

		public bool contains(float x, float y)
		{
			return ((containsX (x)) && (containsY (y)));
		} //public bool contains(float x, float y)


		public bool collisionDetectX(float x)
		{
			return (containsX(x));
		}

		public bool collisionDetectY(float y)
		{
			// Uses topEdge plus deltaY as the top instead of the vertex top, so the vertical hit
			// area can differ from the drawn quad.
			return ((this.topEdge + this.deltaY >= y) && (y >= Vert(LetterMesh.BottomRight).y));
		}
	} //public class LetterMesh
} // namespace Castle
