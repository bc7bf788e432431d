/*
 * Draws a GUILayout toggle for each controller in a group, recursing into nested groups and
 * writing each result back to Active.
 */
using UnityEngine;
using Castle.Utilities;

public class cauControllerManager_Editor : MonoBehaviour {
	void Start () {
	}

	/// <summary>
	/// GUILayout calls only work during an OnGUI pass.
	/// </summary>
	void drawGroup(cauGroupController group)
	{
		foreach(cauController control in group.getGroup())
		{
			control.Active = GUILayout.Toggle(control.Active, control.Name);
			if (control is cauGroupController)
			{
				drawGroup ((cauGroupController)control);
			}
		}
	}

	void OnGUI () {
		drawGroup (cauControllerManager.get ());
	}
    
	void Update () {
		
	}
}
