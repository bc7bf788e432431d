/*
 * Draws an editor-only wireframe at this object's position in gizmoColor: a cube of cubeSize, or a
 * sphere.
 */
using UnityEngine;

public class DetectorAndMitoPositionGizmo : MonoBehaviour {
    public Vector3 cubeSize = new Vector3( 0.3f, 0.3f, 0.3f );
    public Color gizmoColor = Color.white;
    public bool useCube = true;

    void OnDrawGizmos () {
        Gizmos.color = gizmoColor;
        if (useCube) {
            Gizmos.DrawWireCube( transform.position, cubeSize );
        } else {
            // Only cubeSize.x is read here, as the sphere's radius.
            Gizmos.DrawWireSphere( transform.position, cubeSize.x );
        }
    }

}
