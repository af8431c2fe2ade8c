using UnityEngine;

public class BridgePieceController : MonoBehaviour
{
    //destroys each bridge piece object when the y position is below the limit
    //ensures that the bridge pieces are destroyed properly (they cannot be 
    //destroyed when the bridge is closed, they must fall)
    void Update()
    {
        // Below y = -15 the piece has fallen out of view.
        if (transform.position.y < -15)
        {
            Destroy(gameObject);
        }
    }
}
