/*
 * Keeps one cached instance per T: OnEnable stores each enabled copy, OnDestroy clears it, and the
 * getter searches the scene only when the cache is empty.
 */
using UnityEngine;

/// <summary>
/// Provides convenient access to the single instance of the component in the scene.
/// </summary>
public class MonoBehaviorSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;
	
	public static T singleton{
		get{
			// Unity's bool conversion also treats a destroyed object as empty.
			if( !instance ) {
				instance = FindObjectOfType (typeof(T)) as T;
				GlobalUtils.DebugLogWarning( "Called FindObjectOfType on " + typeof(T).Name + ", you probably don't want that to happen much" );
			}
			if( ! instance ) {
				GlobalUtils.DebugLogError("Unable to find " + typeof(T).Name + ". Is it in the scene?");
			}
			return instance;
		}
	}

	protected virtual void OnEnable() {
		if(Application.isPlaying)
			if(instance != null && instance != this) {
				GlobalUtils.DebugLogWarning("There's already an instance of " + typeof(T).Name + " MonoBehaviorSingleton. Is it more than once in the scene?", this);
			}
		// Runs in edit mode too, and the latest enabled copy wins.
		instance = (T)(object)this;
	}

	protected void OnDestroy() {
		instance = null;
	}
}
