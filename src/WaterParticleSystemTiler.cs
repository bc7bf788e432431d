/*
 * Keeps a grid of pooled water particle-system tiles covering the camera's view on a plane set
 * Solvation.tileYOffset below Osy's height. Rows and columns are added as the screen edges pass
 * them and returned to the pool once they fall out of view. Tiles live in the static currentTiles
 * dictionary keyed by position. AddRemoveTiles runs from Update while the camera moves or just
 * after a load, and it tracks the tile nearest Osy plus the two previously nearest. Tiles away
 * from Osy are baked: the CombineNewTiles coroutine turns one finished tile's particles into quads
 * per pass, and CombineAllMeshes merges those into this object's MeshFilter and deactivates the
 * baked tiles. Initialize must run before Reset, since Reset uses the pool, dictionary, lists and
 * Osy transform it sets up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaterParticleSystemTiler : MonoBehaviour {

	// MAKE SURE TILE DIMENSIONS ARE EVENLY DIVISIBLE INTO SCREEN DIMENSIONS
	// THE PROGRAM IS DEPENDING ON THE SCREEN EDGES BEING CLOSE TO THE TILE EDGES
	public static int particleSystemSizeX = 15;
	public static int particleSystemSizeZ = 15;

	public GameObject waterParticleSystemPrefab;
	/// <summary>
	/// Half a tile, used as a margin: an edge column or row is dropped or added only once the
	/// screen edge is more than half a tile past it.
	/// </summary>
	private float halfParticleSystemSizeX;
	private float halfParticleSystemSizeZ;

	/// <summary>
	/// Its height sets the tile plane and its position picks the closest tile.
	/// </summary>
	public Transform osyTransform;

	// STRUCT FOR HANDLING TILE KEYS
	public struct V3TileKey 
	{
		public Vector3 position;
		public V3TileKey(Vector3 positionV3)
		{
			position = positionV3;
		}
		public override bool Equals(object obj)
		{
			return obj is V3TileKey && this == (V3TileKey)obj;
		}
		/// <summary>
		/// With every hash equal, the dictionary compares a looked-up key against the stored keys
		/// with Equals, so it matches by the 10-unit test rather than by exact position.
		/// </summary>
		public override int GetHashCode()
		{
			// KEYS WITHIN 10 UNITS ARE EQUAL (SEE ==), SO THEY ALL SHARE ONE HASH
			return 0;
		}
		public static bool operator==(V3TileKey x, V3TileKey y)
		{
			// Keys match when less than 10 units apart (squared distance under 100). With 15-unit
			// tiles, neighbours 15 apart never match, while float drift in stepped coordinates
			// still finds the same key.
			return (x.position - y.position).sqrMagnitude < 100;
		}
		public static bool operator!=(V3TileKey x, V3TileKey y)
		{
			return !(x == y);
		}
	}

	// STRUCT FOR HANDLING TILES
	public struct Tile
	{
		public GameObject gameObject;
		public Solvation solvation;
		public Tile(GameObject gameObject, Solvation solvation)
		{
			this.gameObject = gameObject;
			this.solvation = solvation;
		}
		public override bool Equals (object obj)
		{
			return obj is Tile && this == (Tile)obj;
		}
		public override int GetHashCode ()
		{
			return gameObject.GetHashCode();
		}
		/// <summary>
		/// Tiles are equal when they share a GameObject; List.Contains and Remove on newTiles rely
		/// on this.
		/// </summary>
		public static bool operator == (Tile x, Tile y)
		{
			return x.gameObject == y.gameObject;
		}
		public static bool operator != (Tile x, Tile y)
		{
			return !(x == y);
		}
	}

	// POOL MANAGER
	private static PoolManager particleSystemPool;

	// KEEP TRACK OF CURRENT TILES
	private static Dictionary<V3TileKey,Tile> currentTiles;

	// TEMP VARIABLES FOR GARBAGE CLEANUP
	private Vector3 tempV3;
	private V3TileKey tempV3TileKey;
	private Vector3 tempViewport;
	private GameObject tempGO;
	private ParticleSystem tempPS;
	private static List <V3TileKey> toBeRemoved;

	// CAMERA SMOOTH FOLLOW REFERENCE FOR FINDING WHEN IT'S STILL TO CHECK TILES
	public CameraSmoothFollow camSmoothFollow;

	// STILL SMOOTH FOLLOWING WHEN LEVEL IS LOADED, SO CHECK TILES FOR A BIT
	private bool levelJustLoaded;

	// KEEP TRACK OF THE TILE THAT'S CLOSEST TO OSY
	public static Tile closestTileToOsy;
	/// <summary>
	/// When the nearest tile changes, the old one shifts to previousClosestTile and the one before
	/// it to previousPreviousClosestTile.
	/// </summary>
	public static Tile previousPreviousClosestTile;
	public static Tile previousClosestTile;
	public static Tile closestTileLastFrame;

	// DISTANCES
	private float tempDistance;
	private float closestTileDistance;

	// COMBINED MESH STUFF
	public GameObject waterParticleQuadPrefab;
	private Mesh quadMesh;
	private Transform quadTransform;
	private Material quadMat;
	private Transform tempTransform;
	private ParticleSystem.Particle[] tempParticles;
	public MeshFilter myMeshFilter;
	private List <Tile> newTiles;
	/// <summary>
	/// Baked per-tile meshes waiting to be merged; entries are dropped when their tile is removed,
	/// or when it becomes closest, previous or inactive.
	/// </summary>
	private List <MeshToCombine> meshesToCombine;
	private MeshFilter tempMeshFilter;
	/// <summary>
	/// Set when CombineAllMeshes gets past its speed check, and cleared when a tile is baked or
	/// ActivateAllTiles runs, so the coroutine only re-merges after a change.
	/// </summary>
	private bool combinedAllMeshes;

	// TILE Y POSITION AND CAMERA HEIGHT ABOVE IT
	private float tileYPosition;
	/// <summary>
	/// Camera height above the tile plane, passed as the depth for ViewportToWorldPoint so screen
	/// edges are projected onto that plane.
	/// </summary>
	private float camDistance;

	// SCREEN EXTENTS
	private Vector3 bottomScreenExtent;
	private Vector3 topScreenExtent;
	private Vector3 leftScreenExtent;
	private Vector3 rightScreenExtent;

	// CURRENT TILE EXTENTS
	private float currentBottomExtent;
	/// <summary>
	/// Centre coordinates of the outermost column (x) or row (z) on each side; they always move in
	/// whole tile steps.
	/// </summary>
	private float currentTopExtent;
	private float currentLeftExtent;
	private float currentRightExtent;

	// CAMERA
	private Camera cam;
	private Transform camTransform;

	// STRUCT FOR HANDLING MESHES TO BE COMBINED
	public struct MeshToCombine
	{
		/// <summary>
		/// tileGO records which tile the baked mesh came from, so RemoveTile and CombineAllMeshes
		/// can find it.
		/// </summary>
		public Mesh mesh;
		public Vector3 position;
		public Solvation solvation;
		public GameObject tileGO;
		public MeshToCombine(Mesh mesh, Vector3 position, Solvation solvation, GameObject tile)
		{
			this.mesh = mesh;
			this.position = position;
			this.solvation = solvation;
			this.tileGO = tile;
		}
	}

	// LEVEL LOADED
	void Awake ()
	{
		Initialize();
	}
	
	// TILE ORIGINAL PARTICLE TILES
	void Start ()
	{
		Reset();
		// The coroutine is started once here, not by Reset, and loops for the life of the
		// component.
		StartCoroutine(CombineNewTiles());
	}
	
	// INITIALIZE STUFF
	public void Initialize ()
	{
		tempTransform = transform;
		cam = Camera.main;
		camTransform = cam.GetComponent<Transform>();
		currentTiles = new Dictionary<V3TileKey,Tile>();	
		// The pool is static and built only once, so later instances reuse it; the dictionary and
		// lists are replaced on every Initialize.
		if (particleSystemPool == null)
			particleSystemPool = new PoolManager(waterParticleSystemPrefab);
		toBeRemoved = new List<V3TileKey>();
		newTiles = new List<Tile>();
		meshesToCombine = new List<MeshToCombine>();
		quadMesh = waterParticleQuadPrefab.GetComponent<MeshFilter>().sharedMesh;
		quadMat = waterParticleQuadPrefab.GetComponent<MeshRenderer>().sharedMaterial;
		quadTransform = waterParticleSystemPrefab.transform;

		if (Application.isEditor && !GameObject.Find("QuickPlay"))
			Find.ComponentIfNull<CameraSmoothFollow>(ref camSmoothFollow, Global.cam);
		Find.ComponentIfNull<MeshFilter>(ref myMeshFilter, gameObject);
		Find.ComponentIfNull<Transform>(ref osyTransform, "Osy_sphere");

		// With the default size of 15, both halves are 7.5.
		halfParticleSystemSizeX = particleSystemSizeX*0.5f;
		halfParticleSystemSizeZ = particleSystemSizeZ*0.5f;
	}
	
	// RESET WHEN LEVEL IS LOADED
	public void Reset ()
	{
		RemoveAllTiles();
		// Clears the merged mesh so tiles sent back to the pool no longer appear through it.
		myMeshFilter.mesh = null;

		// RESET THE Y VALUE
		tileYPosition = osyTransform.position.y - Solvation.tileYOffset;
		
		// RESET V3 TO CAMERA POSITION PROJECTED ONTO THE TILE Y
		if (Global.cam != null)
			tempV3 = new Vector3(Global.cam.transform.position.x, tileYPosition, Global.cam.transform.position.z);

		// INITIALIZE EXTENTS
		currentBottomExtent = currentTopExtent = tempV3.z;
		// With all four extents at one point the grid is a single tile, and the next
		// AddRemoveTiles grows it out to the screen edges. If Global.cam is null, tempV3 keeps its
		// last value.
		currentLeftExtent = currentRightExtent = tempV3.x;
		
		// SET THE FIRST TILE AT CAMERA POSITION'S XZ
		tempGO = particleSystemPool.GetObjectFromPool (tempV3);
		// The first tile becomes the closest and both previous tiles, so the history in
		// AddRemoveTiles holds valid entries from the start.
		Tile tempTile = new Tile (tempGO, tempGO.GetComponent<Solvation>());
		closestTileToOsy = tempTile;
		closestTileLastFrame = closestTileToOsy;
		previousClosestTile = closestTileToOsy;
		previousPreviousClosestTile = closestTileToOsy;
		closestTileToOsy.solvation.ActivateTile(true);
		currentTiles.Add(new V3TileKey(tempV3), tempTile);
		// Keeps Update calling AddRemoveTiles for two seconds even while the camera is still.
		levelJustLoaded = true;
		StartCoroutine(LevelJustLoadedWaitASecond());
	}

	// REMOVE ALL TILES
	void RemoveAllTiles ()
	{
		// Keys are copied first because a dictionary can't be changed while its Keys are being
		// enumerated.
		foreach (V3TileKey key in currentTiles.Keys)
			toBeRemoved.Add(key);
		
		foreach (V3TileKey key in toBeRemoved)
		{
			tempGO = currentTiles[key].gameObject;
			if (tempGO != null)
			{
				tempPS = currentTiles[key].solvation.ps;
				if (tempPS != null)
				{
					tempPS.Stop();
					tempPS.Clear();
				}
				currentTiles.Remove(key);
				particleSystemPool.ReturnObjectToPool(tempGO);
			}
		}
		
		// Clearing the queues stops the coroutine from baking tiles that are already back in the
		// pool.
		toBeRemoved.Clear();
		meshesToCombine.Clear();
		newTiles.Clear();
	}

	// WHEN THE LEVEL'S UNLOADED
	void OnDestroy ()
	{
		RemoveAllTiles();
	}
	
	// LET LEVELJUSTLOADED PASS
	IEnumerator LevelJustLoadedWaitASecond ()
	{
		yield return new WaitForSeconds(2.0f);
		levelJustLoaded = false;
	}
	
	// ADD A TILE AT SPECIFIC POSITION
	void AddTile (Vector3 position)
	{
		// Because of the 10-unit key match, a position stepped close to an existing tile reuses it
		// instead of adding a duplicate.
		tempV3TileKey = new V3TileKey(position);
		if (!currentTiles.ContainsKey(tempV3TileKey))
		{
			tempGO = particleSystemPool.GetObjectFromPool (position);
			Tile tempTile = new Tile (tempGO, tempGO.GetComponent<Solvation>());
			currentTiles.Add(tempV3TileKey, tempTile);
			
			// New tiles are queued for baking and activated with false, unlike the closest tile.
			newTiles.Add(tempTile);
			tempTile.solvation.ActivateTile(false);
		}
	}

	// REMOVE A TILE
	void RemoveTile (Vector3 position)
	{
		tempV3TileKey = new V3TileKey(position);
		if (currentTiles.ContainsKey(tempV3TileKey))
		{
			tempGO = currentTiles[tempV3TileKey].gameObject;
			tempPS = currentTiles[tempV3TileKey].solvation.ps;

			if (tempPS != null)
			{
				tempPS.Stop();
				tempPS.Clear();
			}

			// Drops the tile from the bake queue, and below any baked mesh of it, so neither
			// refers to a pooled object.
			if (newTiles.Contains(currentTiles[tempV3TileKey]))
				newTiles.Remove(currentTiles[tempV3TileKey]);

			currentTiles.Remove(tempV3TileKey);
			particleSystemPool.ReturnObjectToPool(tempGO);

			for (int i = 0; i < meshesToCombine.Count; i ++)
			{
				if (meshesToCombine[i].tileGO == tempGO)
				{
					meshesToCombine.Remove(meshesToCombine[i]);
					// Stepping i back keeps the element that shifted into slot i from being
					// skipped.
					i--;
				}
			}
		}
	}
	
	// ADD OR REMOVE TILES, UNLESS THE CAMERA JUST HAD A SUDDEN CHANGE IN POSITION (LIKE FROM RESPAWNING)
	void Update () 
	{
		if (!Application.isLoadingLevel)
		{
			// Tiles update only on the title menu, within two seconds of Reset, or while the
			// follow velocity is non-zero; otherwise the grid stays as it is.
			if (Application.loadedLevel == Global.titleMenu || levelJustLoaded || camSmoothFollow.velocity != Vector2.zero)
			{
				if (Global.paused)
				{
					// Pausing hides the merged mesh and deactivates every tile; UnPause turns them
					// back on.
					GetComponent<Renderer>().enabled = false;
					foreach (V3TileKey key in currentTiles.Keys)
					{
						currentTiles[key].gameObject.SetActive(false);
					}
				}
				else
					AddRemoveTiles();
			}
		}
	}

	// WATER PARTICLE TILING IMPLEMENTATION
	public void AddRemoveTiles ()
	{
		// An empty dictionary, as after RemoveAllTiles, is rebuilt from one tile at the camera.
		if (currentTiles.Keys.Count == 0)
			Reset();

		// UPDATE TILE Y POSITION
		tileYPosition = osyTransform.position.y - Solvation.tileYOffset;

		// FIND HOW FAR ABOVE OSY IS THE MAIN CAM
		camDistance = camTransform.position.y - tileYPosition;

		// FIND SCREEN EXTENTS HALF WAY DOWN
		bottomScreenExtent = cam.ViewportToWorldPoint(new Vector3(0.5f, 0, camDistance));
		// Viewport points at the middle of each screen edge give the world z of the bottom and top
		// edges and the world x of the left and right edges.
		topScreenExtent = cam.ViewportToWorldPoint(new Vector3(0.5f, 1f, camDistance));
		rightScreenExtent = cam.ViewportToWorldPoint(new Vector3(1f, 0.5f, camDistance));
		leftScreenExtent = cam.ViewportToWorldPoint(new Vector3(0f, 0.5f, camDistance));

		// FOR EVERY WIDTH HIDDEN ON THE SURROUNDING EDGES OF THE SCREEN, REMOVE A COLUMN OR ROW OF PARTICLE SYSTEMS
		while (currentLeftExtent < leftScreenExtent.x - halfParticleSystemSizeX)
		{
			// Example with 15-unit tiles, left extent 0 and left screen edge at x 30: 0 < 22.5
			// removes column 0 and moves to 15; 15 < 22.5 removes column 15 and moves to 30; 30 <
			// 22.5 fails. The +0.1 lets the last row be reached despite float error in j.
			for (float j = currentBottomExtent; j <= currentTopExtent + 0.1f; j += particleSystemSizeZ)
			{
				tempV3 = new Vector3(currentLeftExtent, tileYPosition, j);
				RemoveTile (tempV3);
			}
			currentLeftExtent += particleSystemSizeX;
		}
		while (currentRightExtent > rightScreenExtent.x  + halfParticleSystemSizeX)
		{
			for (float j = currentBottomExtent; j <= currentTopExtent + 0.1f; j += particleSystemSizeZ)
			{
				tempV3 = new Vector3(currentRightExtent, tileYPosition, j);
				RemoveTile (tempV3);
			}
			currentRightExtent -= particleSystemSizeX;
		}
		while (currentBottomExtent < bottomScreenExtent.z - halfParticleSystemSizeZ)
		{
			for (float j = currentLeftExtent; j <= currentRightExtent + 0.1f; j += particleSystemSizeX)
			{
				tempV3 = new Vector3(j, tileYPosition, currentBottomExtent);
				RemoveTile (tempV3);
			}
			currentBottomExtent += particleSystemSizeZ;
		}
		while (currentTopExtent > topScreenExtent.z + halfParticleSystemSizeZ)
		{
			for (float j = currentLeftExtent; j <= currentRightExtent + 0.1f; j += particleSystemSizeX)
			{
				tempV3 = new Vector3(j, tileYPosition, currentTopExtent);
				RemoveTile (tempV3);
			}
			currentTopExtent -= particleSystemSizeZ;
		}

		// FILL OUT EDGES WITH NEW WATER PARTICLE SYSTEMS
		while (bottomScreenExtent.z < currentBottomExtent - halfParticleSystemSizeZ)
		{
			// The extent steps out first and the new row is then filled across the current width.
			// Example: bottom extent 0, screen bottom at z -20: -20 < -7.5 adds row -15, then -20
			// < -22.5 fails.
			currentBottomExtent -= particleSystemSizeZ;
			for (float j = currentLeftExtent; j <= currentRightExtent + 0.1f; j += particleSystemSizeX)
			{
				tempV3 = new Vector3(j, tileYPosition, currentBottomExtent);
				AddTile (tempV3);
			}
		}
		while (topScreenExtent.z > currentTopExtent + halfParticleSystemSizeZ)
		{
			currentTopExtent += particleSystemSizeZ;
			for (float j = currentLeftExtent; j <= currentRightExtent + 0.1f; j += particleSystemSizeX)
			{
				tempV3 = new Vector3(j, tileYPosition, currentTopExtent);
				AddTile (tempV3);
			}
		}
		// Columns are added after rows, so new columns span the already grown bottom-to-top range
		// and the corners get filled.
		while (leftScreenExtent.x < currentLeftExtent - halfParticleSystemSizeX)
		{
			currentLeftExtent -= particleSystemSizeX;
			for (float j = currentBottomExtent; j <= currentTopExtent + 0.1f; j += particleSystemSizeZ)
			{
				tempV3 = new Vector3(currentLeftExtent, tileYPosition, j);
				AddTile (tempV3);
			}
		}
		while (rightScreenExtent.x > currentRightExtent + halfParticleSystemSizeX)
		{
			currentRightExtent += particleSystemSizeX;
			for (float j = currentBottomExtent; j <= currentTopExtent + 0.1f; j += particleSystemSizeZ)
			{
				tempV3 = new Vector3(currentRightExtent, tileYPosition, j);
				AddTile (tempV3);
			}
		}

		// FIND THE TILE THAT'S CLOSEST TO OSY
		closestTileDistance = 10000000.0f;
		// Saved before the search so a change of closest tile can be detected below.
		closestTileLastFrame = closestTileToOsy;

		foreach (V3TileKey key in currentTiles.Keys)
		{
			// Squared distance keeps the same order as plain distance; on a tie the first key
			// found wins.
			tempDistance = Mathf.Abs ((osyTransform.position - key.position).sqrMagnitude);
			if (tempDistance < closestTileDistance)
			{
				closestTileDistance = tempDistance;
				closestTileToOsy = currentTiles[key];
			}
		}

		// SET THE PARTICLE SETTINGS FOR OSY AND THE PREVIOUS SYSTEM
		if (closestTileToOsy.gameObject != closestTileLastFrame.gameObject)
		{
			previousPreviousClosestTile = previousClosestTile;
			previousClosestTile = closestTileLastFrame;

			// The tile Osy just left gets SetCohesionSepartion before the new closest is activated
			// with true.
			previousClosestTile.solvation.SetCohesionSepartion();

			closestTileToOsy.solvation.ActivateTile(true);

			// The new closest tile must not be baked, so it leaves the queue. The tile two steps
			// back is queued instead, unless Osy has returned to it.
			if (newTiles.Contains(closestTileToOsy))
				newTiles.Remove (closestTileToOsy);

			if (previousPreviousClosestTile.gameObject != closestTileToOsy.gameObject)
				newTiles.Add(previousPreviousClosestTile);
			CombineAllMeshes();
		}
	}

	// GIZMOS
	void OnDrawGizmos () 
	{
		// Marks the four current extents in the Scene view, each placed level with Osy on the
		// other axis.
		Gizmos.DrawSphere (new Vector3 (currentLeftExtent, tileYPosition, osyTransform.position.z), 1);
		Gizmos.DrawSphere (new Vector3 (currentRightExtent, tileYPosition, osyTransform.position.z), 1);
		Gizmos.DrawSphere (new Vector3 (osyTransform.position.x, tileYPosition, currentTopExtent), 1);
		Gizmos.DrawSphere (new Vector3 (osyTransform.position.x, tileYPosition, currentBottomExtent), 1);
	}

	void ActivateAllTiles ()
	{
		// Drops the merged mesh and re-enables the merge flag, then activates only the closest
		// tile with true and every other tile with false.
		myMeshFilter.mesh = null;
		combinedAllMeshes = false;
		foreach (V3TileKey key in currentTiles.Keys)
		{
			if (currentTiles[key] == closestTileToOsy)
				currentTiles[key].solvation.ActivateTile(true);
			else
				currentTiles[key].solvation.ActivateTile(false);
		}
	}

	// FOR WHEN YOU UNPAUSE
	public void UnPause ()
	{
		GetComponent<Renderer>().enabled = true;
		foreach (V3TileKey key in currentTiles.Keys)
		{
			currentTiles[key].gameObject.SetActive(true);
		}
	}
	
	// OSY GAINING AND LOSING BITS
	public void AddingBitToOsy ()
	{
		// Each of these forwards to the closest tile's Solvation and skips the call while no tile
		// is set.
		if (closestTileToOsy.solvation != null)
			closestTileToOsy.solvation.SetArrive();
	}
	public void RemovingBitFromOsy ()
	{
		if (closestTileToOsy.solvation != null)
			closestTileToOsy.solvation.SetFlee();
	}
	public void SetCohesionSeparation ()
	{
		if (closestTileToOsy.solvation != null)
			closestTileToOsy.solvation.SetCohesionSepartion();
	}

	// FOR COMBINING OTHER MESHES AS NECESSARY
	IEnumerator CombineNewTiles ()
	{
		// Each pass yields at least twice, so at most one tile is baked every couple of frames.
		while (true)
		{
			// Waits while the follow velocity exceeds 10 on either axis; CombineAllMeshes returns
			// early under the same limit.
			while (Mathf.Abs (camSmoothFollow.velocity.x) > 10 || Mathf.Abs (camSmoothFollow.velocity.y) > 10)
			{
				yield return null;
			}

			// Merges one frame later, once the bake queue is empty and there are baked meshes not
			// yet merged.
			if (newTiles.Count == 0 && meshesToCombine.Count > 0 && !combinedAllMeshes)
			{
				yield return null;
				CombineAllMeshes();
			}
			yield return null;

			// COMBINE NEW MESHES
			if (newTiles.Count != 0)
			{
				int index = 0;
				
				// A destroyed tile is dropped, and continue restarts the loop without baking.
				if (newTiles[index].gameObject == null)
				{
					newTiles.RemoveAt(index);
					continue;
				}
				
				tempPS = newTiles[index].solvation.ps;
				
				// A tile whose particle system is still playing stays at the head of the queue and
				// is retried on the next pass.
				if (tempPS.isPlaying)
					continue;
				
				// The buffer holds emissionRate particles, truncated to int. GetParticles returns
				// how many it filled, and that count sizes the combine array.
				tempParticles = new ParticleSystem.Particle[(int)tempPS.emissionRate];
				CombineInstance[] combine = new CombineInstance[tempPS.GetParticles(tempParticles)];
				
				for (int i = 0; i < combine.Length; i++)
				{
					// Each particle becomes a quad at its position, scaled to 0.2, using the
					// rotation of the particle-system prefab's transform.
					combine[i].mesh = quadMesh;
					tempTransform = quadTransform;
					tempTransform.position = tempParticles[i].position;
					combine[i].transform = Matrix4x4.TRS(tempTransform.position, tempTransform.rotation, new Vector3(0.2f, 0.2f, 0.2f));
				}
				
				tempMeshFilter = newTiles[index].solvation.myMeshFilter;
				// The tile's own MeshFilter now shows the baked quads, and the mesh is queued for
				// the full merge.
				tempMeshFilter.mesh = new Mesh();
				tempMeshFilter.mesh.CombineMeshes(combine);
				meshesToCombine.Add(new MeshToCombine(tempMeshFilter.mesh, newTiles[index].gameObject.transform.position, newTiles[index].solvation, newTiles[index].gameObject));
				combinedAllMeshes = false;
				
				newTiles.RemoveAt(index);
			}
			
			yield return null;
		}
	}

	// COMBINE ALL MESHES
	void CombineAllMeshes ()
	{
		// Returning here leaves combinedAllMeshes false, so the coroutine tries again later.
		if (Mathf.Abs (camSmoothFollow.velocity.x) > 10 || Mathf.Abs (camSmoothFollow.velocity.y) > 10)
			return;

		combinedAllMeshes = true;

		for (int i = 0; i < meshesToCombine.Count; i++)
		{
			// The closest and previous tiles stay live and inactive tiles are skipped, so none of
			// them are merged.
			if (meshesToCombine[i].tileGO == closestTileToOsy.gameObject || meshesToCombine[i].tileGO == previousClosestTile.gameObject || !meshesToCombine[i].tileGO.activeInHierarchy)
			{
				meshesToCombine.Remove(meshesToCombine[i]);
				i--;
			}
		}

		// This object sits at the origin and every part gets a zero-position transform, so merged
		// vertices keep the positions they were baked with.
		transform.position = Vector3.zero;
		CombineInstance[] combine = new CombineInstance[meshesToCombine.Count];
		// With nothing left to merge, the old merged mesh stays as it was.
		if (meshesToCombine.Count > 0)
		{
			for (int i = 0; i < meshesToCombine.Count; i++)
			{
				combine[i].mesh = meshesToCombine[i].mesh;
				tempTransform.position = Vector3.zero;
				combine[i].transform = Matrix4x4.TRS(tempTransform.position, tempTransform.rotation, Vector3.one);
				
				// Each merged tile is deactivated, since the merged mesh now stands in for it.
				meshesToCombine[i].solvation.DeactivateTile();
			}
			myMeshFilter.mesh = new Mesh();
			myMeshFilter.mesh.CombineMeshes(combine);
		}
		GetComponent<Renderer>().material = quadMat;

		// Restores the previous tile to false and the closest to true after the merge.
		previousClosestTile.solvation.ActivateTile(false);
		closestTileToOsy.solvation.ActivateTile(true);
	}
}
