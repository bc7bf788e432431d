/*
 * Deactivates this object as soon as it enters a collider tagged pureWater.
 */
using UnityEngine;

public class ParticleCheckIfInPureWater : MonoBehaviour {


    private void OnTriggerEnter(Collider other) {
        if (other.tag == "pureWater") {
            gameObject.SetActive(false);
        }
    }

}
