using UnityEngine;
using System.Collections.Generic;
using Behaviors;

public class OsyParticleManager : MonoBehaviour {

    public enum State {
        cohesionseparation,
        arrive
    }
    private State state;

    public GameObject waterParticlePrefab;
    public static PoolManager waterParticlePool;
    public List<WaterQuad> osyWaterQuads;
    private GameObject tempGO;
    private Transform tempTransform;
    private Transform myTransform;

	public static List<Bit> unSolvatedBits;
    public struct Bit {
        public ParticleLookAtStar particleScript;
        public Transform transform;
        public List<WaterQuad> arrivedWater;
        public Bit(ParticleLookAtStar particleScript, Transform transform) {
            this.particleScript = particleScript;
            this.transform = transform;
            this.arrivedWater = new List<WaterQuad>();
        }
    }

    public struct WaterQuad {
        public GameObject gameObject;
        public Transform transform;

        public WaterQuad(GameObject gameObject, Transform transform) {
            this.gameObject = gameObject;
            this.transform = transform;
        }

        public override bool Equals(object obj) {
            return obj is WaterQuad && this == (WaterQuad)obj;
        }
        public override int GetHashCode() {
            return gameObject.GetHashCode();
        }
        public static bool operator ==(WaterQuad x, WaterQuad y) {
            return x.gameObject == y.gameObject;
        }
        public static bool operator !=(WaterQuad x, WaterQuad y) {
            return !(x == y);
        }
    }

    private SteeringBehaviors[] steeringBehaviors;
    private float closestBitDistance;
    private Bit targetBit;
    private int amountAddedInPureWater;

    //Keeps track of how many the osy should add and remove at her perimeter, positive number means add, negative number means remove
    public int amountThatNeedsToBeAddedOrRemovedAtPerimeter;
    private int amountToAddOrRemoveAtPerimeter = 6;

    //Just for debugging and seeing how many water quads the Osy has
    public int waterCount;


    public AudioSource myAudioSource;

    private float pureWaterTimer;
    private float pureWaterInterval = 0.25f;
    private void Awake() {
        myTransform = transform;
        osyWaterQuads = new List<WaterQuad>();
        if (waterParticlePool == null) {
            waterParticlePool = new PoolManager(waterParticlePrefab);
        }
		unSolvatedBits = new List<Bit>();

        //Steering for the first 90 water quads, any past that are left where they are
        steeringBehaviors = new SteeringBehaviors[90];
        for (int i = 0; i < steeringBehaviors.Length; i++) {
            steeringBehaviors[i] = new SteeringBehaviors();
        }
    }

    public void Reset() {
        amountThatNeedsToBeAddedOrRemovedAtPerimeter = 0;
        amountAddedInPureWater = 0;
        foreach (WaterQuad wq in osyWaterQuads) {
            waterParticlePool.ReturnObjectToPool(wq.gameObject);
        }
        osyWaterQuads.Clear();
        unSolvatedBits.Clear();
        steeringBehaviors = new SteeringBehaviors[90];
        for (int i = 0; i < steeringBehaviors.Length; i++) {
            steeringBehaviors[i] = new SteeringBehaviors();
        }

        if (Solvation.osyTransform == null) {
            Solvation.osyTransform = Global.osySphere.transform;
        }
    }

    private void Update() {

        if (myAudioSource != null && SetSFXVolume.osyAudioSource != null) {
            myAudioSource.volume = SetSFXVolume.osyAudioSource.volume;
        }
        if (Global.respawning) {
            return;
        }

        //For every second the osy is in pure water while not booting we want to keep adding water quads at the perimeter until it has max
        if (Global.inPureWater && !Controls.boosting) {
            if (Time.time >= pureWaterTimer + pureWaterInterval) {
                amountThatNeedsToBeAddedOrRemovedAtPerimeter += 1;
                amountAddedInPureWater += 1;
                pureWaterTimer = Time.time;
            }
        }
        //If we just left pure water and amountadded is > 0 then we need to remove the same amount of particles that we added
        else if (amountAddedInPureWater > 0) {
            amountThatNeedsToBeAddedOrRemovedAtPerimeter -= amountAddedInPureWater;
            amountAddedInPureWater = 0;
            if (amountThatNeedsToBeAddedOrRemovedAtPerimeter < 0) {
                for (int i = 0; i < Mathf.Abs(amountThatNeedsToBeAddedOrRemovedAtPerimeter) && i < steeringBehaviors.Length; i++) {
                    steeringBehaviors[i].arriveOrder = 1;
                    steeringBehaviors[i].fleeOrder = 0;
                    steeringBehaviors[i].cohesionOrder = 0;
                    steeringBehaviors[i].setSteeringOrder();
                }
            }
        }

		//When we pickup a MovableCrystal:
		if (state == State.arrive) {
            //When we first pickup a star or arrive in pure water there should be more particles at the perimeter than particles needed for all bits
            //If this is the case meaning too many particles at perimeter go into CohesionSeparation state
            if (osyWaterQuads.Count <= unSolvatedBits.Count * 3 && amountThatNeedsToBeAddedOrRemovedAtPerimeter >= unSolvatedBits.Count * 3) {
                SetCohesionSeparation();
                return;
            //Arrive behavior between water quads and bit
            } else {
                for (int i = 0; i < osyWaterQuads.Count && i < steeringBehaviors.Length; i++) {

                    //Find closest bit to osy water quad
                    closestBitDistance = 1000000f;
                    foreach (Bit bit in unSolvatedBits) {
                        float distanceToBit = (osyWaterQuads[i].transform.position - bit.transform.position).sqrMagnitude;
                        if (distanceToBit < closestBitDistance) {
                            targetBit = bit;
                            closestBitDistance = distanceToBit;
                        }
                    }

                    //Update osy water quad position
                    steeringBehaviors[i].targetPos = new Vector3(targetBit.transform.position.x, targetBit.transform.position.y - .05f, targetBit.transform.position.z);
                    steeringBehaviors[i].position = osyWaterQuads[i].transform.position;
                    steeringBehaviors[i].Update();
                    osyWaterQuads[i].transform.position = steeringBehaviors[i].position;

                    //Keep track of all water quads that arrived for a specific bit
                    if ((osyWaterQuads[i].transform.position - targetBit.transform.position).sqrMagnitude < .1f) {
                        if (!targetBit.arrivedWater.Contains(osyWaterQuads[i])) {
                            targetBit.arrivedWater.Add(osyWaterQuads[i]);
                        }
                    }

                    //3 particles need to arrive for the bit to be solvated
                    //Once bit is solvated, go back to cohesionseparation state, and return the 3 quads
                    //Not needed check (if less than 3 count this), check at top covers it
                    if (targetBit.arrivedWater.Count >= 3) {
                        for (int x = 0; x < 3; x++) {
                            osyWaterQuads.Remove(targetBit.arrivedWater[x]);
                            waterParticlePool.ReturnObjectToPool(targetBit.arrivedWater[x].gameObject);
                        }
                        targetBit.arrivedWater.Clear();
                        targetBit.particleScript.Solvate();
                        unSolvatedBits.Remove(targetBit);
                        if (unSolvatedBits.Count == 0) {
                            SetCohesionSeparation();
                            Global.waterTiles.AddingBitToOsy();
                        }
                    }

                }
            }
        //Cohesion separation behavior
        //When we pickup a ventcrystal we go into this state first because its faster to return the particles than it is to spawn them from pool
        } else {

            //If we have bits to solvate and we jumped into this state because of too many particles then
            //go back to arrive state
            if (osyWaterQuads.Count > unSolvatedBits.Count * 3 && unSolvatedBits.Count > 0) {
                SetArrive();
                return;
            //If not, control the cohesion and separation of the particles at the perimeter
            } else {

                //Just to clamp it between 0 or 90(which is the array size)
                int count = osyWaterQuads.Count;
                if (count >= steeringBehaviors.Length) {
                    count = steeringBehaviors.Length;
                }

                //If we need to add water to the perimeter, wait for the tile to arrive before adding water to make sure water has arrived from the tile
                if (amountThatNeedsToBeAddedOrRemovedAtPerimeter > 0) {
                    if (WaterParticleSystemTiler.closestTileToOsy.solvation.currentState != Solvation.State.arrive) {
                        Global.waterTiles.AddingBitToOsy();
                    }
                    if ((WaterParticleSystemTiler.closestTileToOsy.solvation.currentState == Solvation.State.arrive && Solvation.numWaterArrivedAtOsyPerimeter > 0)) {
                        AddWaterQuadAtPerimeter(myTransform.position + RandomPerimeterValue());
                        amountThatNeedsToBeAddedOrRemovedAtPerimeter -= 1;
                        myAudioSource.pitch = Random.Range(0.5f, 1.5f);
                        myAudioSource.Play();
                        if (amountThatNeedsToBeAddedOrRemovedAtPerimeter == 0 && !Global.inPureWater) {
                            WaterParticleSystemTiler.closestTileToOsy.solvation.SetCohesionSepartion();
                        }
                    }

                //Make the osy water quad particles flee behavior toward infinity making them dissapear and return them to pool
                } else if (amountThatNeedsToBeAddedOrRemovedAtPerimeter < 0) {
                    for (int i = 0; i < count; i++) {
                        if (steeringBehaviors[i].arriveOrder == 1) {
                            Vector3 vec = Solvation.osyTransform.position + Vector3.Normalize(osyWaterQuads[i].transform.position - Solvation.osyTransform.position) * (Controls.currentOsyRadius);
                            steeringBehaviors[i].targetPos = new Vector3(vec.x, Solvation.osyTransform.position.y + Solvation.tileYOffset, vec.z);
                            steeringBehaviors[i].position = osyWaterQuads[i].transform.position;
                            steeringBehaviors[i].Update();
                            osyWaterQuads[i].transform.position = steeringBehaviors[i].position;

                            //Return water quad to pool when dissapeared (beyond the rendered area)
                            if ((Solvation.osyTransform.position - osyWaterQuads[i].transform.position).sqrMagnitude > (Controls.currentOsyRadius * Controls.currentOsyRadius)) {
                                if (WaterParticleSystemTiler.closestTileToOsy.solvation.currentState != Solvation.State.flee) {
                                    Global.waterTiles.RemovingBitFromOsy();
                                }
                                waterParticlePool.ReturnObjectToPool(osyWaterQuads[i].gameObject);
                                osyWaterQuads.RemoveAt(i);
                                count--;
                                amountThatNeedsToBeAddedOrRemovedAtPerimeter += 1;
                                myAudioSource.pitch = Random.Range(0.5f, 1.5f);
                                myAudioSource.Play();
                                if (amountThatNeedsToBeAddedOrRemovedAtPerimeter == 0) {
                                    WaterParticleSystemTiler.closestTileToOsy.solvation.SetCohesionSepartion();
                                    SetCohesionSeparation();
                                }
                            }
                        }
                    }
                }


                count = osyWaterQuads.Count;
                if (count >= steeringBehaviors.Length) {
                    count = steeringBehaviors.Length;
                }
                for (int i = 0; i < count; i++) {
                    if (steeringBehaviors[i].cohesionOrder == 1) {
                        steeringBehaviors[i].forceCenterOfMass = Solvation.osyTransform.position;
                        steeringBehaviors[i].cohesionDistance = (Controls.currentOsyRadius - .4f) * (Controls.currentOsyRadius - .4f);
                        steeringBehaviors[i].position = osyWaterQuads[i].transform.position;
                        steeringBehaviors[i].Update();
                        osyWaterQuads[i].transform.position = new Vector3(steeringBehaviors[i].position.x, Solvation.osyTransform.position.y + Solvation.tileYOffset, steeringBehaviors[i].position.z);
                    }
                }

            }

        }

        //Clear perimeter values so they can be calculated for next frame
        Solvation.numWaterArrivedAtOsyPerimeter = 0;
        Solvation.waterPerimeterPositions.Clear();
        waterCount = osyWaterQuads.Count;
    }

    public void SetCohesionSeparation() {
        for (int i = 0; i < osyWaterQuads.Count && i < steeringBehaviors.Length; i++) {
            steeringBehaviors[i].arriveOrder = 0;
            steeringBehaviors[i].fleeOrder = 0;
            steeringBehaviors[i].cohesionOrder = 1;
            steeringBehaviors[i].setSteeringOrder();
        }
        state = State.cohesionseparation;
    }

    //Should only be called from bit script
    public void AddUnsolvatedBit(Bit b) {
		unSolvatedBits.Add (b);
		SetArrive ();
        amountThatNeedsToBeAddedOrRemovedAtPerimeter += amountToAddOrRemoveAtPerimeter;
    }

    //Should only be called from this script
    public void SetArrive() {
        for (int i = 0; i < osyWaterQuads.Count && i < steeringBehaviors.Length; i++) {
            steeringBehaviors[i].arriveOrder = 1;
            steeringBehaviors[i].fleeOrder = 0;
            steeringBehaviors[i].cohesionOrder = 0;
            steeringBehaviors[i].setSteeringOrder();
        }
        state = State.arrive;
    }

    //Will be called from particle script
    public void RemoveBit(Bit bit) {
        bit.arrivedWater.Clear();
		if (!unSolvatedBits.Remove (bit)) {
			for (int i = 0; i < 3; i++) {
				tempGO = waterParticlePool.GetObjectFromPool(new Vector3 (bit.transform.position.x, Solvation.osyTransform.position.y + Solvation.tileYOffset, bit.transform.position.z));
				tempTransform = tempGO.transform;
				tempTransform.parent = Solvation.osyTransform;
				osyWaterQuads.Add (new WaterQuad (tempGO, tempTransform));
			}
		}
        amountThatNeedsToBeAddedOrRemovedAtPerimeter -= amountToAddOrRemoveAtPerimeter;
        if (amountThatNeedsToBeAddedOrRemovedAtPerimeter < 0) {
            for (int i = 0; i < Mathf.Abs(amountThatNeedsToBeAddedOrRemovedAtPerimeter) && i < steeringBehaviors.Length; i++) {
                steeringBehaviors[i].arriveOrder = 1;
                steeringBehaviors[i].fleeOrder = 0;
                steeringBehaviors[i].cohesionOrder = 0;
                steeringBehaviors[i].setSteeringOrder();
            }
        }
		state = State.cohesionseparation;
	}

    public void AddWaterQuadAtRandomPosition() {
        tempGO = waterParticlePool.GetObjectFromPool();
        tempTransform = tempGO.transform;
        tempTransform.parent = Solvation.osyTransform;
        tempTransform.localPosition = RandomPositionValue();
        osyWaterQuads.Add(new WaterQuad(tempGO, tempTransform));
    }
    public void AddWaterQuadAtPerimeter(Vector3 position) {
        tempGO = waterParticlePool.GetObjectFromPool(position);
        tempTransform = tempGO.transform;
        tempTransform.parent = Solvation.osyTransform;
        osyWaterQuads.Add(new WaterQuad(tempGO, tempTransform));
        if ((osyWaterQuads.Count - 1) < steeringBehaviors.Length) {
            steeringBehaviors[osyWaterQuads.Count - 1].arriveOrder = 0;
            steeringBehaviors[osyWaterQuads.Count - 1].fleeOrder = 0;
            steeringBehaviors[osyWaterQuads.Count - 1].cohesionOrder = 1;
            steeringBehaviors[osyWaterQuads.Count - 1].setSteeringOrder();
        }
    }

    //Random position from nucleus radius to edge radius, within a circle, on the XZ plane
    private Vector3 RandomPositionValue() {
        float angle = Random.Range(0f, (Mathf.PI * 2));
        float x = (Random.Range(Controls.osyNucleusRadius, Controls.currentOsyRadius - .4f) * Mathf.Cos(angle));
        float z = (Random.Range(Controls.osyNucleusRadius, Controls.currentOsyRadius - .4f) * Mathf.Sin(angle));
        return new Vector3(x, Solvation.tileYOffset, z);

    }

    //Random position at the perimeter of the circle with max radius
    private Vector3 RandomPerimeterValue() {
        float angle = Random.Range(0f, (Mathf.PI * 2));
        float x = (Controls.currentOsyRadius * Mathf.Cos(angle));
        float z = (Controls.currentOsyRadius * Mathf.Sin(angle));
        return new Vector3(x, Solvation.tileYOffset, z);

    }

    private int RandNeg() {
        int randNeg = -1;
        if (Random.Range(0, 2) == 1) {
            randNeg = 1;
        }
        return randNeg;
    }

    private void OnDrawGizmos() {
        if (state == State.arrive) {
            Gizmos.color = Color.green;
        } else if (state == State.cohesionseparation) {
            Gizmos.color = Color.yellow;
        }
        if (Application.isPlaying) {
            Gizmos.DrawWireSphere(Solvation.osyTransform.position, Controls.osyNucleusRadius);
        }
    }

}
