using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Behaviors;

public class ParticleVentParticleSpawner : MonoBehaviour {
    
	
	public int numParticles;
    public Transform spawnTransform;

	private bool tripped;
	private List<GameObject> myBits;
    private List<GameObject> waterQuads;

	public struct Bit {
		public UnsolvatedEnviroParticle particleScript;
		public Transform transform;
        public List<GameObject> arrivedWater;
		public Bit(UnsolvatedEnviroParticle particleScript, Transform transform) {
			this.particleScript = particleScript;
			this.transform = transform;
            this.arrivedWater = new List<GameObject>();
		}
	}

	private List<Bit> unSolvatedBits;

    private SteeringBehaviors[] steeringBehaviors;
	GameObject tempGO;

    public SphereCollider sphereCollider;
	private float closestBitDistance;
    private Bit targetBit;

    private bool spawnedWater;
    public Renderer ventRenderer;

    public AudioSource myAudioSource;

	// Use this for initialization
	void Awake () {
		myBits = new List<GameObject>();
		unSolvatedBits = new List<Bit>();
        waterQuads = new List<GameObject>();
        ventRenderer = transform.GetChild(0).GetComponent<Renderer>();
        Find.ComponentIfNull<AudioSource>(ref myAudioSource, gameObject);
        Find.ComponentIfNull<SphereCollider>(ref sphereCollider, gameObject);
        steeringBehaviors = new SteeringBehaviors[(numParticles * 3)];
	}
    private void SpawnWater() {
        spawnedWater = true;
        for (int i = 0; i < numParticles*3; i++) {
            tempGO = OsyParticleManager.waterParticlePool.GetObjectFromPool();
            Vector2 v2 = (Random.insideUnitCircle) * sphereCollider.radius;
            tempGO.transform.position = new Vector3(transform.position.x + v2.x, Solvation.osyTransform.position.y - Solvation.tileYOffset, transform.position.z + v2.y);
            tempGO.transform.parent = transform;
            waterQuads.Add(tempGO);
            steeringBehaviors[i] = new SteeringBehaviors();
            steeringBehaviors[i].arriveOrder = 1;
            steeringBehaviors[i].setSteeringOrder();
        }
    }
	
	
	private void OnTriggerEnter(Collider other) {
		if (!tripped && other.name == "Osy_sphere") {
			StartCoroutine ("SpawnBits");

		}
	}
	private IEnumerator SpawnBits() {
		tripped = true;
        myAudioSource.pitch = Random.Range(0.5f, 1.5f);
        myAudioSource.Play();
		for (int i = 0; i < numParticles; i++) {
            //just a add a little random to the spawn so they dont all spawn at the center
            Vector3 randomV3 = spawnTransform.position + Random.insideUnitSphere;
			GameObject bit = LevelManager.bitPool.GetObjectFromPool (randomV3);
            bit.transform.parent = transform;
			bit.rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f), 1f, Random.Range(-1, 1f)) * 30.0f);
			bit.rigidbody.AddTorque(Random.insideUnitSphere * 10.0f);
			myBits.Add (bit);
			unSolvatedBits.Add(new Bit(bit.GetComponent<UnsolvatedEnviroParticle> (), bit.transform));

			yield return new WaitForSeconds(0.1f);
        }
	}

    private void LateUpdate() {
        //When the level is reloaded, stop spawning bits and return all bits and water to respective pool
        //LevelManager has a similar code to this, but LevelManager does not have control of these vents,
        //so we need to make it so they are active again if we reload the level, since they should only respawn if they are active
        if (Application.isLoadingLevel) {
            StopCoroutine("SpawnBits");
            ReturnMyBits();
            ReturnMyWaterQuads();
            Destroy(gameObject);
        }
    }
    public void Update() {
        if (ventRenderer.isVisible && !Global.paused && !spawnedWater) {
            SpawnWater();
        } else if (!ventRenderer.isVisible || Global.paused) {
            return;
        }
        if (unSolvatedBits.Count > 0) {
            for (int i = 0; i < waterQuads.Count; i++) {

                //Find closest bit to osy water quad
                closestBitDistance = 1000000f;
                foreach (Bit bit in unSolvatedBits) {
                    float distanceToBit = (waterQuads[i].transform.position - bit.transform.position).sqrMagnitude;
                    if (distanceToBit < closestBitDistance) {
                        targetBit = bit;
                        closestBitDistance = distanceToBit;
                    }
                }

                //Update osy water quad position
				steeringBehaviors[i].targetPos = new Vector3(targetBit.transform.position.x, targetBit.transform.position.y - .05f, targetBit.transform.position.z);
                steeringBehaviors[i].position = waterQuads[i].transform.position;
                steeringBehaviors[i].Update();
                waterQuads[i].transform.position = steeringBehaviors[i].position;

                //Keep track of all water quads that arrived for a specific bit
                if ((waterQuads[i].transform.position - targetBit.transform.position).sqrMagnitude < .1f) {
                    if (!targetBit.arrivedWater.Contains(waterQuads[i])) {
                        targetBit.arrivedWater.Add(waterQuads[i]);
                    }
                }

                //3 particles need to arrive for the bit to be solvated
                //Once bit is solvated, return the 3 quads
                //Not needed check (if less than 3 count this), check at top covers it
                if (targetBit.arrivedWater.Count >= 3) {
                    for (int x = 0; x < 3; x++) {
                        waterQuads.Remove(targetBit.arrivedWater[x]);
                        targetBit.arrivedWater[x].transform.parent = null;
                        OsyParticleManager.waterParticlePool.ReturnObjectToPool(targetBit.arrivedWater[x]);
                    }
                    targetBit.arrivedWater.Clear();
                    targetBit.particleScript.Solvate();
                    unSolvatedBits.Remove(targetBit);
                }

            }
        }
	}
	
	//Return bits and waterquads in list to pool so no memory leak
	private void ReturnMyBits() {
		foreach (GameObject bit in myBits) {
			LevelManager.bitPool.ReturnObjectToPool (bit);
		}
		myBits.Clear ();
		unSolvatedBits.Clear ();
        tripped = false;
    }
    private void ReturnMyWaterQuads() {
        foreach (GameObject waterQuad in waterQuads) {
            if (waterQuad != null) {
                OsyParticleManager.waterParticlePool.ReturnObjectToPool(waterQuad);
            }
        }
        waterQuads.Clear();
    }
	
}
