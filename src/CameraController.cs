/*
 * Moves the camera sideways by however far the player moved along x since the last frame, and sets
 * a fixed orthographic projection at start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    public GameObject player;
    private Vector3 lastPlayerPosition;
    private float distanceToMove;

    private float orthographicSize = 8.75f;
    private float aspect = 1.77777f;

    // Use this for initialization
    void Start() {
        lastPlayerPosition = player.transform.position;

        // A half-height of 8.75 and a 16:9 aspect give a view about 31.1 units wide and 17.5 tall,
        // whatever the screen shape.
        Camera.main.projectionMatrix = Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, Camera.main.nearClipPlane, Camera.main.farClipPlane);
    }

    void Update() {
        // Once the player object is destroyed, the camera stops following.
        if (player != null) {
            distanceToMove = player.transform.position.x - lastPlayerPosition.x;

            transform.position = new Vector3(transform.position.x + distanceToMove, transform.position.y, transform.position.z);

            lastPlayerPosition = player.transform.position;
        }
    }
}
