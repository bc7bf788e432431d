/*
 * Shows the AutoVersion version string on a TextMesh label once, at Start, after the word
 * version.
 */
using UnityEngine;

public class AutoVersionTextMesh : MonoBehaviour {
	//Instance of the textmesh
	public TextMesh tm;
	
	//On initialisation, find the text and update it with the version.
	void Start () {
		//Get the textmesh from this entity.
		Find.ComponentIfNull(ref this.tm,this.gameObject);

		this.tm.text = "version " + AutoVersion.Version;
	}
}
