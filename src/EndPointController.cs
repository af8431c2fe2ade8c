using UnityEngine;
[RequireComponent(typeof(SpriteRenderer))]
public class EndPointController : MonoBehaviour {
    private ClusterSpawner objectSpawner;
    private GameObject objectHolder;

    private void Start() {
        objectSpawner = GameObject.FindWithTag("ObjectSpawner").GetComponent<ClusterSpawner>();
        objectHolder = GameObject.Find("SpawnedObjectsHolder");
    }

    /// <summary>
    /// When the player reaches end point, it spawns another "cluster" of terrains, enter and exit.
    /// </summary>
    /// <param name="collision"> Collided object </param>
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Player" && !GameManager.Instance.bossLevel) {
            objectSpawner.SpawnRandomCluster();
        }
    }

    /// <summary>
    /// Five seconds after this end point leaves view, the oldest spawned object is removed, which
    /// keeps the holder from growing without bound.
    /// </summary>
    private void OnBecameInvisible()
    {
        Invoke("DestroyPreviousCluster", 5f);
    }

    private void DestroyPreviousCluster()
    {
        // Removes the first child, not necessarily the cluster that owns this end point; an empty
        // holder throws.
        Destroy(objectHolder.transform.GetChild(0).gameObject);       
    }
}
