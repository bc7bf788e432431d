/*
 * Reports a death-crystal hit when Global.osySphere enters this trigger collider.
 */
using UnityEngine;

public class DeathCrystalTrigger : MonoBehaviour
{

    void OnTriggerEnter(Collider other){
        if (other.gameObject == Global.osySphere) {
            Global.HitDeathCrystal();
        }
    }
}
