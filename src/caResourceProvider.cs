using UnityEngine;

/// <summary>
/// A scene component holding a list of resource objects with optional alternate names, searched
/// when Resources has no match. The static search goes through every provider in the scene, and
/// that list is cached until any provider is enabled or disabled.
/// </summary>
public class caResourceProvider : MonoBehaviour
{
	public Object[] resources;
	public string[] alternateNames;
	/// <summary>
	/// Cached result of the scene search, cleared to null to force a fresh search.
	/// </summary>
	static caResourceProvider[] list = null;

	public static Object getResource(string name) {
		getResourceProviderList ();
		// Providers are searched in the order FindObjectsOfType returns them, and the first match
		// wins.
		foreach (caResourceProvider provider in list) {
			Object obj = provider.getResourceByName(name);
			if(obj != null) {
				return obj;
			}
		}
		return null;
	}

	public Object getResourceByName(string name) {
		int i = 0;

		// alternateNames[i] names resources[i], and alias matches are checked before object names.
		foreach (string alias in this.alternateNames) {
			if (name == alias) {
				return this.resources [i];
			}
			i++;
		}

		foreach(Object obj in this.resources) {
			if(name == obj.name) {
				return obj;
			}
		}
		return null;
	}

	protected static void getResourceProviderList () {
		if (list == null) {
			list = (caResourceProvider[])FindObjectsOfType (typeof(caResourceProvider));
		}
	}

	void OnEnable() {
		// Enabling or disabling any provider clears the cache so the next lookup finds the current
		// set.
		list = null;
	}

	void OnDisable() {
		list = null;
	}

	public void printAllNames() {
		foreach (Object obj in this.resources) {
			Debug.Log ("caResourceProvider Name: " + obj.name);
		}
		
		int i = 0;
		foreach (string alias in this.alternateNames) {
			Debug.Log ("caResourceProvider AltName: " + alias + " for " + this.resources[i].name);
			i++;
		}
	}
}
