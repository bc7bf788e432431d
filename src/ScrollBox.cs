/*
 * Holds the level buttons and scrolls them along z while the mouse drags. FindBounds measures the
 * buttons, so that scrolling stops at the first and at the last one.
 */
using UnityEngine;

public class ScrollBox : MonoBehaviour
{
	public float visibleLength = 5f;
	public float dragSpeed = 1f;
	Vector3 startPosition;
	float maxScroll = 0;

	void Awake()
	{
		startPosition = transform.localPosition;
	}

	public void FindBounds()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		maxScroll = 0;
		if (renderers.Length > 0)
		{
			Bounds bounds = renderers[0].bounds;
			foreach (Renderer r in renderers)
				bounds.Encapsulate(r.bounds);
			maxScroll = Mathf.Max(0, bounds.size.z - visibleLength);
		}
		Scroll(0);
	}

	void Update()
	{
		if (Input.GetMouseButton(0))
			Scroll(Input.GetAxis("Mouse Y") * dragSpeed);
	}

	void Scroll(float amount)
	{
		Vector3 position = transform.localPosition;
		position.z = Mathf.Clamp(position.z + amount, startPosition.z, startPosition.z + maxScroll);
		transform.localPosition = position;
	}
}
