/*
 * An edit-mode component that lists prefabs with their counts and spawned objects, which
 * PoolManager takes into its pools.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PoolPreInstantiator : MonoBehaviour {

	public List<PrefabToPool> prefabsToPool;

	[System.Serializable]
	public class PrefabToPool
	{
		public GameObject prefab;
		public int amountToInstantiate;

		public List<GameObject> instantiatedGOs;
	}
}
