/*
 * Start subscribes Select to the sibling DVDMenuItem's Selected event. Each selection then calls
 * ParticleAdd or ParticleSub on osyControls, chosen by addBit.
 */
using UnityEngine;

public class AddSubParticleDMISelect : MonoBehaviour
{
	public bool addBit;
	public Controls osyControls;
	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams selectCallback;
	
	// Use this for initialization
	void Start()
	{
		selectCallback = new DVDMenu.delegateWithNoParams(Select);
		menuItem = this.GetComponent<DVDMenuItem>();
		menuItem.Selected += selectCallback;
		
		Find.ComponentIfNull<Controls>(ref osyControls, "Osy_sphere");
	}
	
	void Select()
	{
		// Selections while Global.respawning is set are ignored.
		if (!Global.respawning)
		{
			GlobalUtils.DebugLog("Trying to Add/Subtract bit");
			if (addBit)
			{
				osyControls.ParticleAdd();
			}
			else
			{
				osyControls.ParticleSub();
			}
		}
	}
}
