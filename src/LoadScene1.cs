/*
 * Loads scene index 1, the index Global uses as titleMenu, as soon as this wakes.
 */
using UnityEngine;

public class LoadScene1 : MonoBehaviour {
	
	void Awake ()
	{
		Application.LoadLevel(Global.titleMenu);
	}
}
