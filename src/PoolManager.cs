/*
 * Keeps a stack of inactive copies of one prefab and reuses them before spawning new ones. Every
 * pool shares one static parent, which is passed in, set through Find.GameobjectIfNull or created,
 * and is kept across scene loads. If that parent has a PoolPreInstantiator, the constructor takes
 * in the objects listed for the same prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PoolManager {
public GameObject prefab;
public static GameObject poolParent;

PoolPreInstantiator instantiator;

public PoolManager(GameObject prefabToPool):this(prefabToPool,null)
{
}

Stack<GameObject> pool = new Stack<GameObject>();

public PoolManager(GameObject prefabToPool, GameObject newPoolParent) {
    prefab = prefabToPool;
	if (newPoolParent == null) {
		Find.GameobjectIfNull (ref poolParent, "Pool Parent");
	} else {
		poolParent = newPoolParent;
	}
	// A parent created here has no PoolPreInstantiator, so nothing is taken in on this path.
	if (poolParent == null) {
		poolParent = new GameObject ("Pool Parent");
	} else {
		instantiator = poolParent.GetComponent<PoolPreInstantiator> ();
		if(instantiator != null)
		{
			foreach(PoolPreInstantiator.PrefabToPool p2p in instantiator.prefabsToPool)
			{
					if (p2p.prefab == prefab)
					{
						foreach(GameObject go in p2p.instantiatedGOs)
						{
							ReturnObjectToPool(go);
						}
					}
			}
		}
	}
    Object.DontDestroyOnLoad(poolParent);

	GlobalUtils.DebugLog (pool.Count + " in " + prefab.name + " pool");
}

public int GetPoolCount()
{
	return pool.Count;
}
public GameObject GetObjectFromPool(Vector3 position, Quaternion rotation) {
	GameObject obj = null;
    // Destroyed objects compare equal to null in Unity, so dead entries are popped and skipped
    // until a live one turns up or the stack runs out.
    while (obj == null && pool.Count > 0)
    { 
        obj = pool.Pop();
        if (obj == null) {
            GlobalUtils.DebugLogWarning("gameobject in pool is null, make sure stuff isn't getting destroyed when changing scenes");
        }
	}
	if (obj != null) {
        obj.transform.position = position;
        obj.transform.rotation = rotation;

		obj.SetActive (true);
		return obj;
	}else{
        GameObject go = GameObject.Instantiate(prefab, position, rotation) as GameObject;
        // Renaming drops Unity's "(Clone)" suffix, so new copies carry the prefab's name.
        go.name = prefab.name;
        return go;
	}
}
public GameObject GetObjectFromPool(Vector3 position) {
	return GetObjectFromPool (position, Quaternion.Euler (Vector3.zero));
}
public GameObject GetObjectFromPool() {
	return GetObjectFromPool (Vector3.zero, Quaternion.Euler (Vector3.zero));
}

public void ReturnObjectToPool(GameObject go)
{
    // The Contains check is a linear scan that stops one object from being pushed twice and handed
    // to two callers.
    if (go != null && !pool.Contains(go))
    {
		if(poolParent != null)
        {
			go.transform.parent = poolParent.transform;
		}
        go.SetActive(false);
        pool.Push(go);
	}
}
}
