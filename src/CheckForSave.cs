/*
 * Hides this object unless a saved level beyond the first exists.
 */
using UnityEngine;

public class CheckForSave : MonoBehaviour
{
	void Start()
	{
		if(Global.savedLevel <= 1) gameObject.SetActive(false);
	}
}
