/*
 * Loads the build version from a text resource named version and caches it in a static field
 * shared by every caller.
 */
using UnityEngine;

public class AutoVersion : MonoBehaviour {
	private static string version = "Unknown";
	public static string Version
	{	
		get{
			// If the resource is missing the value stays Unknown, so each later read tries loading
			// again.
			if (version == "Unknown") 
			{
				findVersion ();	
			}
			GlobalUtils.DebugLog ("AutoVersion.version: " + version);
			return version;
		}
	}

	public static string getVersion(){
		return AutoVersion.Version;
	}

	//On initialisation, load the version from the file.
	void Start () {
		findVersion ();
	}

	private static void findVersion(){
		//Load the version from the file.
		UnityEngine.TextAsset ta = (UnityEngine.TextAsset) UnityEngine.Resources.Load("version", typeof(UnityEngine.TextAsset));

		if (ta != null) {
			version = ta.text;
		} else{
			GlobalUtils.DebugLogError("version file not found");
		}
	}
}
