/*
 * Draws a GUILayout toggle per controller and writes the result to Active, indenting nested
 * groups' labels by depth.
 */
using UnityEngine;
using Castle.Utilities;

public class cauControllerManager_EditorInterface : MonoBehaviour {
	void Start () {
	}

	void drawGroup(cauGroupController group, int level = 0)
	{
        // Two spaces per level; level 2 gives four leading spaces.
        string pad = new string(' ',level * 2);
		foreach(cauController control in group.getGroup())
		{
			control.Active = GUILayout.Toggle(control.Active, pad+control.Name);
			if (control is cauGroupController)
			{
				drawGroup ((cauGroupController)control,level+1);
			}
		}
	}

	void OnGUI () {
		drawGroup (cauControllerManager.get ());
	}

	void Update () {
		
	}
}
