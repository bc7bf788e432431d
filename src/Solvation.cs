/*
 * Steers the water particles of one tile. By default each stays near its place in the tile
 * (cohesion/separation); while Osy gains a bit they arrive at her perimeter, and while she loses one
 * they flee from her. Every frame the particles that reached the perimeter are counted into
 * numWaterArrivedAtOsyPerimeter and waterPerimeterPositions, which OsyParticleManager reads and
 * resets. Only the tile nearest Osy runs live (its ParticleSystem plays); the others hold still and
 * are drawn by the tiler's merged mesh.
 */
using UnityEngine;
using System.Collections.Generic;
using Behaviors;

public class Solvation : MonoBehaviour
{
	public enum State
	{
		cohesionseparation,
		arrive,
		flee
	}

	public static Transform osyTransform;

	// THE TILES LIE THIS FAR BELOW OSY, HER OWN WATER QUADS THIS FAR ABOVE HER
	public static float tileYOffset = 0.5f;

	// FILLED BY THE ARRIVING TILE, READ AND RESET BY OsyParticleManager EVERY FRAME
	public static int numWaterArrivedAtOsyPerimeter;
	public static List<Vector3> waterPerimeterPositions = new List<Vector3>();

	public State currentState;
	public ParticleSystem ps;
	public MeshFilter myMeshFilter;

	// THE TILE'S OWN PARTICLES, THEIR PLACES IN THE TILE AND THEIR STEERING
	private List<Vector3> particles = new List<Vector3>();
	private List<Vector3> homes = new List<Vector3>();
	private List<SteeringBehaviors> steering = new List<SteeringBehaviors>();
	private Vector3 madeAt;

	private const float homeRadius = 0.5f;
	private const float arrivedSqrDistance = 0.1f;

	void Awake()
	{
		if (ps == null)
			ps = GetComponent<ParticleSystem>();
		if (myMeshFilter == null)
			myMeshFilter = GetComponent<MeshFilter>();
	}

	// SHOWN BY ITS OWN RENDERER; LIVE ONLY WHEN CLOSEST TO OSY, OTHERWISE STILL SO THE TILER CAN MERGE IT
	public void ActivateTile(bool closestToOsy)
	{
		if (particles.Count == 0 || transform.position != madeAt)
			MakeParticles();
		if (renderer != null)
			renderer.enabled = true;
		if (closestToOsy)
			ps.Play();
		else
			ps.Stop();
	}

	// DRAWN BY THE TILER'S MERGED MESH INSTEAD
	public void DeactivateTile()
	{
		ps.Stop();
		if (renderer != null)
			renderer.enabled = false;
	}

	public void SetArrive()
	{
		SetState(State.arrive, 1, 0, 0);
	}

	public void SetFlee()
	{
		SetState(State.flee, 0, 1, 0);
	}

	public void SetCohesionSepartion()
	{
		SetState(State.cohesionseparation, 0, 0, 1);
	}

	private void SetState(State state, int arriveOrder, int fleeOrder, int cohesionOrder)
	{
		currentState = state;
		foreach (SteeringBehaviors s in steering)
		{
			s.arriveOrder = arriveOrder;
			s.fleeOrder = fleeOrder;
			s.cohesionOrder = cohesionOrder;
			s.setSteeringOrder();
		}
	}

	// ONE PARTICLE PER EMISSION UNIT, SPREAD OVER THE TILE (AGAIN WHEN THE POOL HAS MOVED THE TILE)
	private void MakeParticles()
	{
		madeAt = transform.position;
		particles.Clear();
		homes.Clear();
		steering.Clear();
		float halfX = WaterParticleSystemTiler.particleSystemSizeX * 0.5f;
		float halfZ = WaterParticleSystemTiler.particleSystemSizeZ * 0.5f;
		for (int i = 0; i < (int)ps.emissionRate; i++)
		{
			Vector3 home = madeAt + new Vector3(Random.Range(-halfX, halfX), 0, Random.Range(-halfZ, halfZ));
			homes.Add(home);
			particles.Add(home);
			steering.Add(new SteeringBehaviors());
		}
		SetCohesionSepartion();
	}

	void Update()
	{
		if (!ps.isPlaying || osyTransform == null)
			return;

		Vector3 osy = osyTransform.position;
		for (int i = 0; i < particles.Count; i++)
		{
			Vector3 p = particles[i];
			Vector3 osyAtTile = new Vector3(osy.x, p.y, osy.z);
			Vector3 perimeter = osyAtTile + (p - osyAtTile).normalized * Controls.currentOsyRadius;

			if (currentState == State.arrive)
				steering[i].targetPos = perimeter;
			else if (currentState == State.flee)
				steering[i].targetPos = osyAtTile;
			else
			{
				steering[i].forceCenterOfMass = homes[i];
				steering[i].cohesionDistance = homeRadius * homeRadius;
			}
			steering[i].position = p;
			steering[i].Update();
			particles[i] = steering[i].position;

			if (currentState == State.arrive && (particles[i] - perimeter).sqrMagnitude < arrivedSqrDistance)
			{
				numWaterArrivedAtOsyPerimeter++;
				waterPerimeterPositions.Add(particles[i]);
			}
		}
	}
}
