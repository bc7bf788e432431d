/*
 * Scrolls a material's texture offset to follow a camera's horizontal movement each frame. The
 * camera's x/z displacement since the last frame becomes a UV rate scaled by speed. Start must
 * cache the camera transform before LateUpdate runs.
 */
using UnityEngine;
using Utils;

public class uvCameraScrolling : MonoBehaviour
{
    public string textureName = "_MainTex";
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(0.0f, 0.0f);
    public float speed = 0.1f;
    public Camera scrollCam;

    Vector2 uvOffset = Vector2.zero;

    private Transform camTrans;

    private Vector3 prevPos;

    // Use this for initialization
    void Start()
    {
        camTrans = scrollCam.transform;
        prevPos = camTrans.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // A stationary camera zeroes the rate and leaves the offset unchanged.
        if (camTrans.position == prevPos)
        {
            uvAnimationRate = new Vector2(0.0f, 0.0f);
            return;
        }
                
        Vector2 v1 = new Vector2(camTrans.position.x, camTrans.position.z);
        Vector2 v2 = new Vector2(prevPos.x, prevPos.z);

        // For example, a move of 2 in x with speed 0.1 gives a rate of (0.2, 0).
        uvAnimationRate = (v1 - v2) * speed;

        uvOffset += (uvAnimationRate * Time.deltaTime);
        if (renderer.enabled)
        {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }

        prevPos = camTrans.position;
    }
}
