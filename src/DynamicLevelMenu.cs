/*
 * Builds level-select buttons at runtime: callers clear with ResetMenu, add each level with
 * AddLevel, then call DoneAddingLevels so the scroll box and menu navigation see the new buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicLevelMenu : MonoBehaviour {
	public GameObject levelButtonPrefab;
	public float buttonYOffset;
	public Material darkMaterial;
	public MenuManager menuManager;
	GameObject newButton;
	TextMesh text3D;
	SelectLevelDMISelect levelLoader;
	public ScrollBox scrollBox;
	public DVDMenu dvdMenu;
	List<GameObject> buttons;
	public bool unlockAll;
	
	public void ResetMenu() {
		if(buttons != null) {
			foreach(GameObject b in buttons) {
				Destroy(b);
			}
			buttons.Clear();
		}
	}
	
	public void AddLevel(int index, string name) {
		if(buttons == null) {
			buttons = new List<GameObject>();
		}
		
		newButton = Instantiate(levelButtonPrefab) as GameObject;
		// Each button steps back in z by buttonYOffset per earlier button; the third (Count 2)
		// sits 2*buttonYOffset behind the first.
		newButton.transform.position = new Vector3(transform.position.x,
			transform.position.y + buttons.Count * -0.0001f,
			transform.position.z - buttons.Count * buttonYOffset);
		newButton.transform.parent = scrollBox.transform;
		newButton.name = name + " dynamic level button";
		
		text3D = newButton.GetComponent<TextMesh>();
		text3D.text = name;
		newButton.AddComponent<BoxCollider>();
		
		levelLoader = newButton.GetComponent<SelectLevelDMISelect>();
		levelLoader.manager = menuManager;
		levelLoader.levelToLoad = index;
		
		// A level is unlocked only if it exists in the build, is within saved progress or
		// unlockAll is set, and is within the demo limit in demo mode.
		if(index < Application.levelCount && 
			(index <= Global.savedLevel || unlockAll) &&
			(!GlobalUtils.inDemoMode || 
				index <= GlobalUtils.demoModeLevelLimit)) {
				
			GlobalUtils.DebugLog(index + " unlocking" + (index - Global.levelOffset));
			levelLoader.lockIcon.renderer.enabled = false;
			levelLoader.unlocked = true;
		} else {
			text3D.renderer.sharedMaterial = darkMaterial;
			// Locked buttons are darkened and skipped by menu navigation.
			newButton.GetComponent<DVDMenuItem>().addToMenuNavTable = false;
		}
		
		buttons.Add(newButton);
	}
	
	public void ChangeLevelName(int index, string newName) {
		// index is the button's list position, not the level index given to AddLevel.
		buttons[index].GetComponent<TextMesh>().text = newName;
	}
	
	public void DoneAddingLevels() {
		scrollBox.FindBounds();
		dvdMenu.RefreshMenuItems();
	}
}
