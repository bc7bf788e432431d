/*
 * Turns the listed behaviours off while this renderer is seen by no camera, and back on once it is
 * seen again.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class DisableIfInvisible : MonoBehaviour{
    
    private Rigidbody myRigidbody;

    public Behaviour[] componentsToDisable;
    public bool makeRigidbodySleepIfInvisible = true;

    void Start(){
        // This is null when no Rigidbody is attached, so the sleep step checks for null.
        myRigidbody = rigidbody;
    }
    
    void OnBecameInvisible() {
        foreach (Behaviour cp in componentsToDisable) {
            cp.enabled = false;
        }
        if (makeRigidbodySleepIfInvisible && myRigidbody != null){
            myRigidbody.Sleep();
        }
    }
    
    /// <summary>
    /// The rigidbody is not woken here.
    /// </summary>
    void OnBecameVisible() {
        foreach (Behaviour cp in componentsToDisable) {
            cp.enabled = true;
        }
    }
}
