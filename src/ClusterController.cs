/*
 * Numbers each child of this cluster's Enemies object from 1 upward and puts that number on every
 * part beneath it, so all parts of one enemy group share an id.
 */
using UnityEngine;

public class ClusterController : MonoBehaviour {
    private GameObject objectHolder;

    private void Start() {
        objectHolder = GameObject.Find("SpawnedObjectsHolder");

        var id = 1;
        foreach(Transform child in gameObject.transform.Find("Enemies")) {
            foreach(Transform enemyPart in child) {
                enemyPart.GetComponent<CollisionId>().collisionId = id;
            }
            id++;
        }
    }
}
