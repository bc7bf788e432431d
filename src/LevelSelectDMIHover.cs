/*
 * hoverObj is shown on Hovered, but only if the linked SelectLevelDMISelect is unlocked. It is
 * hidden at Start, on enable, on disable and on StoppedHovering.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelSelectDMIHover : MonoBehaviour
{
	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams hoverCallback;
	DVDMenu.delegateWithNoParams stopHoveringCallback;
	public GameObject hoverObj;
	public SelectLevelDMISelect lvlData;
	
	// Use this for initialization
	void Start()
	{
		hoverCallback = new DVDMenu.delegateWithNoParams(Hover);
		stopHoveringCallback = new DVDMenu.delegateWithNoParams(StopHovering);
		menuItem = this.GetComponent<DVDMenuItem>();
		menuItem.Hovered += hoverCallback;
		menuItem.StoppedHovering += stopHoveringCallback;
		hoverObj.SetActive(false);
	}
	
	void OnEnable()
	{
		hoverObj.SetActive(false);
	}
	
	void OnDisable()
	{
		if (hoverObj != null) hoverObj.SetActive(false);
	}
	
	void Hover()
	{
		if(lvlData.unlocked) hoverObj.SetActive(true);
	}
	
	void StopHovering()
	{
		// hoverObj is hidden only while this item is active in the hierarchy; otherwise OnDisable
		// has already hidden it.
		if (gameObject.activeInHierarchy) hoverObj.SetActive(false);
	}
}
