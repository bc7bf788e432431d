/*
 * Adds one menu entry per lvlNames item, numbered from 1; lvlNames[0] = "Start" gives "1 Start".
 */
using UnityEngine;

public class LevelListData : MonoBehaviour {
	
	public string[] lvlNames;

	public DynamicLevelMenu dynLvlMenu;

	private bool generatedList = false;
	
	void Awake()
	{
		GenerateList();
	}

	void GenerateList()
	{
		if(!generatedList)
		{
			for(int i=0; i<lvlNames.Length; i++)
			{
				dynLvlMenu.AddLevel(i+1, (i+1) + " " + lvlNames[i]);
			}
			dynLvlMenu.DoneAddingLevels();
		}
		
		generatedList = true;
	}

	/// <summary>
	/// Clears the menu before regenerating so entries are not added twice.
	/// </summary>
	public void ReloadLevelList()
	{
		dynLvlMenu.ResetMenu();
		generatedList = false;
		GenerateList();
	}
}
