/*
 * Copies matToCopy's colour to this object's light and/or shared material, chosen by the flags, at
 * Start (also in the editor) when the renderer's colour differs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GrabPalletteColor : MonoBehaviour {

	public Material matToCopy;
	
	public bool myLight = false;
	public bool myMaterial = false;
	
	// Use this for initialization
	void Start () {
		if(renderer != null && renderer.sharedMaterial.color != matToCopy.color)
		{
			GetColors();
		}
	}

	void GetColors()
	{
		if(myLight)
		{
			light.color = matToCopy.color;
		}
		
		if(myMaterial)
		{
			renderer.sharedMaterial.color = matToCopy.color;
		}
	}
}
