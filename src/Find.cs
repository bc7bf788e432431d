/*
 * Fills a field that the inspector left empty: with a component of a GameObject (given, or found by
 * name), with a GameObject found by name, or with a child found by name, inactive children
 * included. A field that is already set is left alone, and when nothing is found it stays null.
 */
using UnityEngine;

public static class Find
{
	public static void ComponentIfNull<T>(ref T field, GameObject go) where T : Component
	{
		if (field == null && go != null)
			field = go.GetComponent<T>();
	}

	public static void ComponentIfNull<T>(ref T field, string gameObjectName) where T : Component
	{
		if (field == null)
			ComponentIfNull(ref field, GameObject.Find(gameObjectName));
	}

	public static void GameobjectIfNull(ref GameObject field, string name)
	{
		if (field == null)
			field = GameObject.Find(name);
	}

	public static void FindGameobjectInChildrenIfNull(GameObject parent, ref GameObject field, string childName)
	{
		if (field != null || parent == null)
			return;
		foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
		{
			if (child.name == childName && child != parent.transform)
			{
				field = child.gameObject;
				return;
			}
		}
	}
}
