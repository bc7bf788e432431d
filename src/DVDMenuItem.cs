/*
 * One button of a DVDMenu, on an object with a Collider for the mouse. The menu raises Hovered and
 * StoppedHovering as its current item comes and goes, and Selected when the item is chosen.
 */
using UnityEngine;

public class DVDMenuItem : MonoBehaviour
{
	// Plain fields, not events: MenuManager clears them from outside.
	public DVDMenu.delegateWithNoParams Selected;
	public DVDMenu.delegateWithNoParams Hovered;
	public DVDMenu.delegateWithNoParams StoppedHovering;
	// False leaves the item out of keyboard and controller navigation; the mouse still reaches it.
	public bool addToMenuNavTable = true;
	
	void OnEnable()
	{
		DVDMenu.itemChanges++;
	}
	
	void OnDisable()
	{
		DVDMenu.itemChanges++;
	}
}
