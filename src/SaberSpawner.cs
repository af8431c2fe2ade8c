using UnityEngine;

public class SaberSpawner : MonoBehaviour {
    [SerializeField]
    private GameObject player;
    [SerializeField]
    private GameObject saber;
    [SerializeField]
    private float distanceToPlayer;
    private Vector3 spawnLocation;
    private GameObject objectHolder;

    private void Start() {
        objectHolder = GameObject.Find("SpawnedObjectsHolder");
    }

    /// <summary>
    /// Spawn a sabertooth way before the player is neared, in the x axis set in the editor.
    /// </summary>
    private void spawnSaber() {
        // Spawns distanceToPlayer units behind the player on the x axis, at the player's height.
        spawnLocation = new Vector3(player.transform.position.x - distanceToPlayer, player.transform.position.y, 0);
        Instantiate(saber, spawnLocation, transform.rotation, objectHolder.transform);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Player") {
            spawnSaber();
        }
    }
}
