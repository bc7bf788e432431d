/*
 * Eases the title-menu camera toward the magnet chosen by MoveCamToMagnet, lerping position and
 * rotation each frame until it is within 0.05 units.
 */
using UnityEngine;

public class MainMenuCamAnim : MonoBehaviour {

	public Transform[] magnetTransforms;
    private bool ready = false;
	private float distToGoal = 0;
	private Transform goTo;
    private float speed=1;

	void Update()
	{
		if(Application.loadedLevel == Global.titleMenu && distToGoal > .05 && ready)
		{
			distToGoal = Vector3.Distance(goTo.position, this.transform.position);
			// speed is the lerp fraction per frame: 1 snaps at once, while 0.1 closes 10% of the
			// remaining gap each frame.
			transform.position = Vector3.Lerp(transform.position, goTo.position, speed);
			transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, goTo.eulerAngles, speed);
		}else{
			ready = false;
		}
	}

	public void MoveCamToMagnet(int magIndex, float newSpeed)
	{
		ready = true;
		goTo = magnetTransforms[magIndex];
		distToGoal = Vector3.Distance(goTo.position, this.transform.position);
		speed = newSpeed;
	}

}
