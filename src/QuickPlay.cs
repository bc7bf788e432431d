/*
 * Placed in a level scene to play it straight away, without the title scene before it: while it
 * is there, the scripts do without the UI camera that the title scene would have made.
 */
using UnityEngine;

public class QuickPlay : MonoBehaviour
{
	public static bool quickPlay = false;

	void Awake()
	{
		quickPlay = true;
	}

	void OnDestroy()
	{
		quickPlay = false;
	}
}
