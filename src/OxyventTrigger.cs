/*
 * Resets the oxy-vent sound flag when the Osy sphere enters, then calls Global.OverOxyVent on each
 * physics step while it stays inside.
 */
using UnityEngine;

public class OxyventTrigger : MonoBehaviour {

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject == Global.osySphere) {
            Global.playedOxyVentSound = false;
        }
    }
    private void OnTriggerStay(Collider other) {
        if (other.gameObject == Global.osySphere) {
            Global.OverOxyVent();
        }
    }
}
