/*
 * Acts as a trigger in one of two modes for the Osy sphere. Normally it adds and removes vent
 * tracking in Controls on enter and exit. When flagged pureWater, it sets Global.inPureWater using
 * a counter shared across overlapping pure-water volumes.
 */
using UnityEngine;

public class ParticleTargetTrigger : MonoBehaviour {

    public int newParticleTarget;
    public bool pureWater;

    //Cant use Global.inPureWater since this object is not set to inactive and setting fields makes them persistant(for some reason)
    private static int pureWaterCounter = 0;
    /// <summary>
    /// The counter is static and so survives scene changes, which is why it is reset on every level
    /// load.
    /// </summary>
    private void OnLevelWasLoaded(int level) {
        pureWaterCounter = 0;
    }

    private void OnTriggerEnter(Collider other) {
        if (!pureWater) {
            if (other.gameObject == Global.osySphere) {
                Controls.VentTrackAdd(newParticleTarget, gameObject);
            }
        } else {
            if (other.gameObject == Global.osySphere) {
                Global.inPureWater = true;
                pureWaterCounter += 1;
            }
            
        }
    }

    private void OnTriggerExit(Collider other) {
        if (!pureWater) {
            if (other.gameObject == Global.osySphere) {
                Controls.VentTrackRemove(newParticleTarget, gameObject);
            }
        } else {
            if (other.gameObject == Global.osySphere) {
                pureWaterCounter -= 1;
                // inPureWater clears only when the last overlapping pure-water trigger is left.
                // For example, entering two and exiting one leaves the counter at 1 and the flag
                // still true.
                if (pureWaterCounter == 0) {
                    Global.inPureWater = false;
                }
            }
           
        }
    }
}
