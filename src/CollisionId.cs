/*
 * Holds the number that marks which enemy group an object belongs to.
 */
using UnityEngine;

public class CollisionId : MonoBehaviour {
    public int collisionId;
}
