/*
 * Maps a handle dragged with the left mouse button along a vertical track to val in the range -1
 * to 1, with -1 at the track's bottom, 0 at its center and 1 at its top. Reset and ForceHandlePos
 * read the track's renderer bounds and place the handle to match. Update starts a drag only when a
 * click's raycast hits the handle. While the button is held, it then follows the cursor's world y,
 * clamped to the track ends.
 */
using UnityEngine;

public class VerticalSlider : MonoBehaviour {
    public enum handleStartPositions { center, top, bottom };
    public handleStartPositions handleStartPosition;
    public Camera cam;
    public float val;
    public GameObject handle;
    public GameObject trackLine;
    Bounds bounds;
    /// <summary>
    /// Half the track's height: the handle sits at trackCenter.y + val * trackExtents.
    /// </summary>
    float trackExtents;
    Vector3 trackCenter;
    Ray ray;
    RaycastHit hit;
    bool dragging;
    float trackTopExtent;
    float trackBottomExtent;
    float newYposition;
    void Start () {
        Reset();
    }
    public void Reset () {
        bounds = trackLine.renderer.bounds;
        trackExtents = bounds.extents.y;
        trackCenter = bounds.center;
        trackBottomExtent = trackCenter.y - trackExtents;
        trackTopExtent = trackCenter.y + trackExtents;
        switch (handleStartPosition) {
            case handleStartPositions.center:
                val = 0;
                handle.transform.position = trackCenter;
                break;
            case handleStartPositions.top:
                val = 1;
                handle.transform.position = new Vector3 (trackCenter.x, trackTopExtent, trackCenter.z);
                break;
            case handleStartPositions.bottom:
                val = -1;
                handle.transform.position = new Vector3 (trackCenter.x, trackBottomExtent, trackCenter.z);
                break;
            default:
                break;
        }
    }
    public bool IsDragging () {
        return dragging;
    }
    // Moves the handle by offset, in lengths of the whole track, from a start position.
    public void ForceHandlePos (float offset, handleStartPositions from) {
        bounds = trackLine.renderer.bounds;
        trackExtents = bounds.extents.y;
        trackCenter = bounds.center;
        // Offset is doubled because the track spans two units of val; for example, offset 0.25
        // from bottom gives -1 + 0.5 = -0.5, a quarter of the way up.
        float start = from == handleStartPositions.top ? 1 : (from == handleStartPositions.bottom ? -1 : 0);
        val = Mathf.Clamp (start + offset * 2, -1, 1);
        // Unlike Reset, this keeps the handle's own x and z and leaves the stored top and bottom
        // extents unchanged.
        handle.transform.position = new Vector3 (handle.transform.position.x, trackCenter.y + val * trackExtents, handle.transform.position.z);
    }
    void Update () {
        if (Input.GetMouseButtonDown (0)) {
            // Casts a ray for drag start
            ray = cam.ScreenPointToRay (Input.mousePosition);

            // Checks if I'm touching the handle
            if (Physics.Raycast (ray, out hit) && hit.collider.gameObject == handle) {
                // I'm dragging
                dragging = true;
            }
        }

        // Releasing the button, or holding it after pressing off the handle, falls to the else
        // branch and ends the drag.
        if (Input.GetMouseButton (0) && dragging) {
            // updates extents in case game object was moved
            bounds = trackLine.renderer.bounds;
            trackCenter = bounds.center;
            trackBottomExtent = trackCenter.y - trackExtents;
            trackTopExtent = trackCenter.y + trackExtents;
            // The handle's world z is passed as the depth argument, which ScreenToWorldPoint
            // treats as distance from the camera.
            newYposition = cam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, handle.transform.position.z)).y;

            if (newYposition <= trackTopExtent && newYposition >= trackBottomExtent) {
                // Moves along the slider and calculates val
                handle.transform.position = new Vector3 (handle.transform.position.x, newYposition, handle.transform.position.z);
                // For example, center y 2, extents 0.5 and handle y 2.25 give val 0.5.
                val = (handle.transform.position.y - trackCenter.y) / trackExtents;
            } else if (newYposition < trackBottomExtent) {
                // Snaps handle to bottom
                val = -1;
                handle.transform.position = new Vector3 (handle.transform.position.x, trackBottomExtent, handle.transform.position.z);
            } else if (newYposition > trackTopExtent) {
                // Snaps handle to top
                val = 1;
                handle.transform.position = new Vector3 (handle.transform.position.x, trackTopExtent, handle.transform.position.z);
            }
        } else {
            dragging = false;
        }
    }
}
