/*
 * Keeps an object pinned to a chosen screen edge, corner or centre by turning a viewport point
 * into a world position through the camera. Start picks a camera and places the object once.
 * Update repeats the placement whenever the game view's pixel size changes, and ExecuteInEditMode
 * makes this happen in the editor too. Each axis can be left alone with DoNotAnchor, and the plane
 * setting decides whether the vertical anchor drives world Y or world Z.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnchorToScreen : MonoBehaviour
{

	public enum HorizontalPositions { Left, Right, Center, DoNotAnchor };
	public enum VerticalPositions { Top, Bottom, Middle, DoNotAnchor };
	public enum ScreenPlane { XY, XZ };
	public Camera cam; //Stores the main camera

	//Se which position on the screen to anchor the object to
	public HorizontalPositions horizontalAnchor;
	public VerticalPositions verticalAnchor;
	public ScreenPlane screenPlane;

	//The object will be moved from the anchor position by these amounts
	public float worldOffsetX;
	/// <summary>
	/// Added to the world X result but subtracted from the vertical result (Y, or Z in the XZ
	/// plane), so a positive value moves the object away from the higher edge.
	/// </summary>
	public float worldOffsetY;

	//Stores the viewport positions of the screen
	private float viewPortX;
	private float viewPortY;
	//Stores the distance between the camera and the object
	private float zVal;
	//Stores the screen coords converted into world space
	private Vector3 screenToWorld;
	//Stores the calculated screen position of the object in world coords
	private float xPosition, yPosition;
	//Stores the size of the game view to check for changes
	private int lastFrameScreenWidth;
	private int lastFrameScreenHeight;

	void Start()
	{
		//Set cam to the main camera if it is left unassigned
		if (this.cam == null)
		{
			cam = Camera.main;
		}

		//Get the initial screen position
		CalculatePosition();
	}

	void Update()
	{
		//Check for screen size change
		if (Screen.height != lastFrameScreenHeight ||
		    Screen.width != lastFrameScreenWidth)
		{
			//Get the new screen position
			CalculatePosition();
		}

		// Stored after the check so each resize causes exactly one recalculation; both start at
		// zero, so the first Update after Start also recalculates.
		lastFrameScreenHeight = Screen.height;
		lastFrameScreenWidth = Screen.width;
	}

	public void CalculatePosition()
	{
		//Set the viewport XY axis positions based on chosed screen positions
		switch (horizontalAnchor)
		{
		case HorizontalPositions.Left:
			viewPortX = .0f;
			break;
		case HorizontalPositions.Right:
			viewPortX = 1f;
			break;
		case HorizontalPositions.Center:
			viewPortX = .5f;
			break;
		
		}
		
		switch (verticalAnchor)
		{
		case VerticalPositions.Bottom:
			viewPortY = 0f;
			break;
		case VerticalPositions.Top:
			viewPortY = 1f;
			break;
		case VerticalPositions.Middle:
			viewPortY = .5f;
			break;		
		}

		if (screenPlane == ScreenPlane.XY)
		{
			//Work out the Z axis distance between the camera and the object
			if (transform.position.z > cam.transform.position.z)
			{
				zVal = transform.position.z - cam.transform.position.z;
			}
			else
			{
				zVal = cam.transform.position.z - transform.position.z;
			}
			
			//Calculate the screen position of the object by converting the viewport positions into world space
			screenToWorld = cam.ViewportToWorldPoint(new Vector3(viewPortX, viewPortY, zVal));
			
			//Set x axis position
			if (horizontalAnchor == HorizontalPositions.DoNotAnchor)
			{
				xPosition = transform.position.x; //If no anchor point, then dont reposition this axis
			}
			else
			{
				xPosition = screenToWorld.x + worldOffsetX; //Calculate the position in world space
			}
			
			//Set y axis position
			if (verticalAnchor == VerticalPositions.DoNotAnchor)
			{
				yPosition = transform.position.y;
			}
			else
			{
				yPosition = screenToWorld.y - worldOffsetY;
			}
			
			//Apply the calculated x and y axis positions
			transform.position = new Vector3(xPosition, yPosition, transform.position.z);
		}

		//Work out the Y axis distance between the camera and the object
		if (screenPlane == ScreenPlane.XZ)
		{
			// The Y difference is used as viewport depth here, which equals the camera's real
			// distance only when it looks along the Y axis.
			if (transform.position.y > cam.transform.position.y)
			{
				zVal = transform.position.y - cam.transform.position.y;
			}
			else
			{
				zVal = cam.transform.position.y - transform.position.y;
			}
			
			//Calculate the screen position of the object by converting the viewport positions into world space
			screenToWorld = cam.ViewportToWorldPoint(new Vector3(viewPortX, viewPortY, zVal));
			
			//Set x axis position
			if (horizontalAnchor == HorizontalPositions.DoNotAnchor)
			{
				xPosition = transform.position.x; //If no anchor point, then dont reposition this axis
			}
			else
			{
				xPosition = screenToWorld.x + worldOffsetX; //Calculate the position in world space
			}
			
			//Set z axis position
			if (verticalAnchor == VerticalPositions.DoNotAnchor)
			{
				// In this branch yPosition holds a Z coordinate.
				yPosition = transform.position.z;
			}
			else
			{
				yPosition = screenToWorld.z - worldOffsetY;
			}
			
			//Apply the calculated x and z axis positions
			transform.position = new Vector3(xPosition, transform.position.y, yPosition);
		}


	}
}
