/*
 * Calls Global.PushingMovableCrystal each time Global.osySphere starts colliding with this object.
 */
using UnityEngine;

public class MovableCrystal : MonoBehaviour
{

	public MovableCrystal()
	{
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject == Global.osySphere) Global.PushingMovableCrystal();
	}
}
