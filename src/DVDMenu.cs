/*
 * One per menu: keeps the active DVDMenuItems under it that are marked for navigation in a table, in
 * hierarchy order, and one current item. Up and down on the keyboard or controller move the current
 * item one step per press and Action1 selects it; the mouse hovers the item under the pointer and a
 * left click selects it. The items' Hovered, StoppedHovering and Selected delegates are raised.
 */
using UnityEngine;
using InControl;
using System.Collections.Generic;

public class DVDMenu : MonoBehaviour
{
	public delegate void delegateWithNoParams();

	// The camera that shows this menu, for the mouse ray. Set it when another camera draws the menu
	// (the HUD's UI camera); left empty, Camera.main is used.
	public Camera menuCamera;

	// Counted up by every DVDMenuItem that becomes active or inactive, so each menu sees the change.
	internal static int itemChanges;
	int seenItemChanges;
	bool refreshNeeded;

	List<DVDMenuItem> navTable = new List<DVDMenuItem>();
	DVDMenuItem current;
	// An item to make current at the next Update (a text box selected from code).
	DVDMenuItem pending;
	// The stick direction of the last frame, so that holding it moves only once.
	int lastStep;
	Vector3 lastMousePosition;
	
	void OnEnable()
	{
		refreshNeeded = true;
		// A direction already held, or a pointer already resting, when the menu opens counts as no input.
		lastStep = StepOf(InputManager.ActiveDevice.Direction.Y);
		lastMousePosition = Input.mousePosition;
	}
	
	void OnDisable()
	{
		pending = null;
		Hover(null);
	}
	
	public void RefreshMenuItems()
	{
		refreshNeeded = false;
		seenItemChanges = itemChanges;
		navTable.Clear();
		foreach (DVDMenuItem item in GetComponentsInChildren<DVDMenuItem>())
		{
			if (item.enabled && item.addToMenuNavTable) navTable.Add(item);
		}
		if (current != null && !IsMine(current)) Hover(null);
	}
	
	// Makes the item current at the next Update; it is ignored unless it is one of this menu's items.
	internal void MakeCurrent(DVDMenuItem item)
	{
		pending = item;
	}
	
	void Update()
	{
		if (refreshNeeded || seenItemChanges != itemChanges) RefreshMenuItems();
		if (pending != null)
		{
			if (IsMine(pending)) Hover(pending);
			pending = null;
		}
		if (current == null && navTable.Count > 0) Hover(navTable[0]);
		
		if (UseKeyboardOrControllerInput()) return;
		UseMouseInput();
	}
	
	// Returns true when an item was selected: its handlers may have changed the menus.
	bool UseKeyboardOrControllerInput()
	{
		InputDevice device = InputManager.ActiveDevice;
		int step = StepOf(device.Direction.Y);
		if (step != 0 && step != lastStep && navTable.Count > 0)
		{
			// Up is a step back in the table, down a step on; the ends hold. From an item outside the
			// table (hovered by the mouse) up goes to the last item and down to the first.
			int i = navTable.IndexOf(current);
			if (i < 0) i = step > 0 ? navTable.Count - 1 : 0;
			else i = step > 0 ? System.Math.Max(i - 1, 0) : System.Math.Min(i + 1, navTable.Count - 1);
			Hover(navTable[i]);
		}
		lastStep = step;
		
		// The keyboard and controller reach only the items of the table.
		if (device.Action1.WasPressed && current != null && navTable.Contains(current))
		{
			DVDMenuItem chosen = current;
			if (chosen.Selected != null) chosen.Selected();
			return true;
		}
		return false;
	}
	
	// The mouse reaches every item of the menu, also those left out of the table (locked levels).
	void UseMouseInput()
	{
		Vector3 mousePosition = Input.mousePosition;
		bool moved = mousePosition != lastMousePosition;
		bool clicked = Input.GetMouseButtonDown(0);
		lastMousePosition = mousePosition;
		if (!moved && !clicked) return;
		
		DVDMenuItem item = ItemUnderMouse(mousePosition);
		if (item == null) return;
		Hover(item);
		if (clicked && item.Selected != null) item.Selected();
	}
	
	DVDMenuItem ItemUnderMouse(Vector3 mousePosition)
	{
		Camera cam = menuCamera != null ? menuCamera : Camera.main;
		if (cam == null) return null;
		RaycastHit hit;
		if (!Physics.Raycast(cam.ScreenPointToRay(mousePosition), out hit)) return null;
		DVDMenuItem item = hit.collider.GetComponent<DVDMenuItem>();
		if (item == null || !IsMine(item)) return null;
		return item;
	}
	
	void Hover(DVDMenuItem item)
	{
		if (item == current) return;
		DVDMenuItem old = current;
		current = item;
		if (old != null && old.StoppedHovering != null) old.StoppedHovering();
		if (item != null && item.Hovered != null) item.Hovered();
	}
	
	// An enabled item on an active object under this menu.
	bool IsMine(DVDMenuItem item)
	{
		if (item == null || !item.enabled || !item.gameObject.activeInHierarchy) return false;
		for (Transform t = item.transform; t != null; t = t.parent)
		{
			if (t == transform) return true;
		}
		return false;
	}
	
	static int StepOf(float y)
	{
		if (y > 0.5f) return 1;
		if (y < -0.5f) return -1;
		return 0;
	}
}
