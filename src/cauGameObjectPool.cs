/*
 * Keeps a queue of inactive blank GameObjects under one home object, so callers can borrow and
 * return scene objects instead of creating new ones each time. A singleton, made when first
 * needed, owns the queue, and static wrappers forward to it. Withdraw detaches and activates an
 * object, refilling the queue first if it is empty. Deposit strips every component except
 * Transform, resets the transform, requeues the object and clears the caller's reference.
 */
using System.Collections.Generic;
using UnityEngine;

  public class cauGameObjectPool : MonoBehaviour
  {
  	#region constances
  	private const string PoolName = "Castle.PoolHome";
  	#endregion constances

  	#region fields
  	private Queue<GameObject> pool = new Queue<GameObject>();
  	/// <summary>
  	/// Target size used when an empty pool is refilled; reserve and cull both overwrite it with
  	/// their count.
  	/// </summary>
  	private int reserveLevel = 10;
  	protected bool hideInHierarchy = false;
  	#endregion fields

  	#region static methods

  		public static bool HideInHierarchy
  		{
  			get { return get().hideInHierarchy; }
  			set { get().hideInHierarchy = value; }
  		}

  		public static int PoolSize
  		{
  			get { return get().reserveLevel; }
  		}

  		public static void Reserve(int newCount)
  		{
  			get().reserve(newCount);
  		}
  		
  		public static void Cull(int finalCount)
  		{
  			get().cull(finalCount);
  		}

  		public static GameObject Withdraw(string name = "")
  		{
  			return get().withdraw(name);
  		}

  		public static void Deposit(ref GameObject obj)
  		{
  			get().deposit(obj);
  			// The ref parameter clears the caller's variable, so the deposited object is not used
  			// after it goes back to the pool.
  			obj = null;
  		}

  		public static void DestroyThis(UnityEngine.Object obj)
  		{
  			UnityEngine.Object.Destroy(obj);
  		}

  		protected static cauGameObjectPool inst = null;
      
  		/// <summary>
  		/// Accessor for the singleton GameObjectPool instance.
  		/// <summary>
  		public static cauGameObjectPool get ()
  		{
  			if (inst == null)
  			{
  				GameObject obj = new GameObject(PoolName);
  				inst = obj.AddComponent<cauGameObjectPool>();
  				// The home object is inactive, so pooled children stay inactive in the hierarchy,
  				// and DontSave keeps it out of saved scenes.
  				obj.SetActive(false);
  				obj.hideFlags = HideFlags.DontSave;
  				// Destroys any other pool components left in the scene, so only this instance
  				// remains.
  				inst.clean();
  			}
  			return inst;
  		}
  		#endregion static methods

  		#region instance interface
  		/// <summary>
  		/// The call to clean the game object from the scene if an edit in editor
  		/// mode is done. Unity will call On[Level]Load, which resets the static
  		/// members of this class. However, it still keeps an object in the scene.
  		/// In release mode, this class has no instance issue.
  		/// </summary>
  		private void clean()
  		{
  			cauGameObjectPool []pools = Resources.FindObjectsOfTypeAll<cauGameObjectPool>();
  			foreach (cauGameObjectPool pool in pools)
  			{
  				if (pool != this)
  				{
  					DestroyThis(pool.gameObject);
  				}
  			}
  		}
  		
  		/// <summary>
  		/// Assures that if the scene is reloaded inside of editor mode only (an error
  		/// case for editor mode during On[Level]Load), then the pools are cleaned.
  		/// </summary>
  		protected void Start ()
  		{
  			// clean runs before this component becomes the instance and removes every other pool;
  			// then the queue is filled to 10.
  			inst.clean();
  			inst = this;
  			reserve(10);
  		}
  		
  		/// <summary>
  		/// This destroys any game object created. 
  		///
  		/// NOTE: Intentionally does not detach children off obj as they
  		/// could have already been destroyed.
  		/// <summary>
  		private void OnDestroy ()
  		{
  			cull(pool.Count);
  		}
  		
  		/// <summary>
  		/// GameObject that houses the pool children within it.
  		/// This also allows for this class to attach to a known GameObject.
  		/// </summary>
  		private GameObject poolHome
  		{
  			get { return this.gameObject; }
  		}

  		/// <summary>
  		/// Sets the pool size of the to the new count.
  		/// </summary>
  		protected void reserve(int count)
  		{
  			// Adds only the shortfall: with 3 queued, reserve(10) creates 7. If count is not above
  			// the current size nothing is created, yet reserveLevel still becomes count.
  			for (int i = pool.Count; i < count; ++i)
  			{
  				GameObject obj = new GameObject("blank");
  				obj.SetActive(false);
  				obj.transform.parent = poolHome.transform;
  				obj.hideFlags = HideFlags.DontSave;
  				pool.Enqueue(obj);
  			}
  			reserveLevel = count;
  		}

  		/// <summary>
  		/// Reduces the pool down to the final count.
  		/// </summary>
  		protected void cull(int count)
  		{
  			// Destroys objects from the front of the queue until count remain; with 10 queued,
  			// cull(4) destroys 6.
  			for (int i = pool.Count; i > count; --i)
  			{
  				GameObject obj = pool.Dequeue();
  				DestroyThis(obj);
  			}
  			reserveLevel = count;
  		}

  		/// <summary>
  		/// Gets an un-attached GameObject from the pool to transform and attach to
  		/// an arbitrary parent gameobject.
  		/// </summary>
  		protected GameObject withdraw(string name = "")
  		{
  		   if (pool.Count == 0)
           {
             // An empty pool is refilled to reserveLevel. If that is 0, as after Cull(0), the
             // second check reserves 10 instead.
             Reserve(reserveLevel);
           }
           if (pool.Count == 0)
           {
             Reserve(10);
           }

  			GameObject obj = pool.Dequeue();
  			if (name != string.Empty)
  			{
  				obj.name = name;
  			}
  			// Detached from the pool home and activated, so the caller gets an active object at
  			// the root of the scene.
  			obj.transform.parent = null;
  			obj.SetActive(true);
  			return obj;
  		}

  		/// <summary>
  		/// Cleans game object and places the game object back into a pool. Static wrapper
  		/// requires that the drop be nulled!
  		/// </summary>
  		protected void deposit(GameObject drop)
  		{
  			clean(ref drop);
  			drop.transform.parent = poolHome.transform;
        pool.Enqueue(drop);
  		}

  		/// <summary>
  		/// Removes all components not intrinsic to a GameObject, adjusts values of
  		/// remaining components. 
  		/// !!! DO NOT OVERRIDE!!!
  		/// </summary>
  		protected void clean(ref GameObject drop)
  		{
  			//If something could be destroyed, one may never know now.
  			Component []components = drop.GetComponents<Component>();
  			// Object.Destroy takes effect later in the frame, so the removed components still
  			// exist while the object is requeued.
  			foreach (Component component in components)
  			{
  				//maintain transform
  				if (!(component is Transform))
  				{
  				//remove any additions
  					DestroyThis(component);
  				}
  			}
  			drop.SetActive(false);
  			drop.name = "blank";
  			// Children are unparented, not destroyed, so anything attached to the deposited object
  			// stays in the scene.
  			drop.transform.DetachChildren();
  			drop.transform.localRotation = Quaternion.identity;
  			drop.transform.localPosition = Vector3.zero;
  			drop.transform.localScale = Vector3.one;
  			drop.hideFlags = HideFlags.DontSave;
  		}
  		#endregion instance interface
  	}
