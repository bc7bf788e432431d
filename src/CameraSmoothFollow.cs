/*
 * Eases the camera's x and z toward a point ahead of the player in its move direction, while
 * keeping its height fixed.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour
{
	public Transform osyTransform;
	private Transform myTransform;
	
	public float smoothTime = 0.75f;
	private float speed = 4.0f;
	
	public Vector2 velocity;
	
	public Controls controls;
	
	
	void Start()
	{
		myTransform = transform;
	}
	
	
	void FixedUpdate()
	{
		// Boosting shortens the lead from 4 × 0.75 = 3 units to 3 × 0.75 = 2.25.
		if(Controls.boosting) speed = 3;
		else speed = 4.0f;
		
		// velocity.x and velocity.y hold the SmoothDamp state for world x and z.
		if(Application.loadedLevelName != "LVL_TITLE" && !Global.paused && Time.deltaTime > 0)
			myTransform.position = new Vector3(Mathf.SmoothDamp(myTransform.position.x, osyTransform.position.x + (speed*smoothTime)*controls.moveDirection.x, ref velocity.x, smoothTime),
				 myTransform.position.y,  
				 Mathf.SmoothDamp(myTransform.position.z, osyTransform.position.z + (speed*smoothTime)*controls.moveDirection.z, ref velocity.y, smoothTime));
			
	}
}
