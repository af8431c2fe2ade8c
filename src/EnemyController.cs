/*
 * Runs one bow enemy. When it comes into view it draws its bow, then fires up to two arrows on a
 * ballistic arc aimed at the player. It dies when a thrown tree or rock or a projectile strikes
 * it. Dying turns the parent into a ragdoll, moves the body and limbs onto the ragdoll layer, and
 * shows a spear or arrow sprite stuck in it. While on screen it registers itself as the player's
 * visibleEnemy. It ignores floors of other enemy groups by comparing the CollisionId numbers that
 * ClusterController sets.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
    [SerializeField]
    private Transform target;
    private GameObject objectHolder;
    private Animator animator;
    public GameObject projectile;

    private float xVelocity;
    private float yVelocity;

    /// <summary>
    /// This is the flight time, in seconds, that the launch velocity is solved for.
    /// </summary>
    public float timeTillHit;
    public float projectileOffset;

    public bool isAlive;
    public bool diedFromSpear;
    private bool diedFromArrow;
    private float arrowsShot;
    private SpriteRenderer[] renderers;
    /// <summary>
    /// On death the whole body, every limb and the bow are moved to layer 24.
    /// </summary>
    private int ragdollLayer = 24;
    /// <summary>
    /// Attack stops once two arrows have been shot.
    /// </summary>
    private float arrowLimit = 2;

    // Use this for initialization
    void Start() {
        objectHolder = GameObject.Find("SpawnedObjectsHolder");
        animator = gameObject.transform.parent.GetComponent<Animator>();
        isAlive = true;
    }

    private void OnBecameVisible() {
        DrawBow();

        if (isAlive) {
            // The first shot comes half a second after the enemy appears, and Attack schedules
            // each later shot itself.
            Invoke("Attack", 0.5f);
        }
        GameObject.Find("player").GetComponent<PlayerController>().visibleEnemy = gameObject;
    }

    /// <summary>
    /// Shoots an arrow in the direction of the player
    /// </summary>
    private void Attack() {
        if (isAlive && arrowsShot < arrowLimit) {
            // The player is looked up again on every shot, so the aim follows its current
            // position.
            target = GameObject.FindWithTag("Player").transform;

            animator.Play("enemy_bow_shoot");

            Vector3 projectilePosition = new Vector3(gameObject.transform.position.x + projectileOffset, gameObject.transform.position.y, 0);

            // distance between target and enemy in x
            float dx = target.position.x - projectilePosition.x;
            // distance between target and enemy in y
            float dy = target.position.y - projectilePosition.y;

            // calculated angle
            float theta = (Mathf.Atan((dy + 0.5f * 9.81f * (timeTillHit * timeTillHit)) / dx));
            // initial velocity
            float Vo = (dx / (Mathf.Cos(theta) * timeTillHit));

            // x and y velocity
            float xVelocity = Vo * Mathf.Cos(theta);
            // When dx is negative, θ and Vo both flip sign. Either way xVelocity works out to dx/t
            // and yVelocity to (dy + ½·g·t²)/t, so a target behind the enemy is aimed at just the
            // same.
            float yVelocity = Vo * Mathf.Sin(theta);

            GameObject spawnedProjectile = Instantiate(projectile, projectilePosition, Quaternion.identity, objectHolder.transform);

            spawnedProjectile.GetComponent<Rigidbody2D>().velocity = new Vector2(xVelocity, yVelocity);
            arrowsShot++;
            gameObject.GetComponent<AudioSource>().Play();
            // The next draw and shot are queued only while shots remain. With a limit of 2, the
            // first shot queues one more and the second ends the cycle.
            if (arrowsShot < arrowLimit) {
                Invoke("DrawBow", 1.5f);
                Invoke("Attack", 2f);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        // Thrown trees and rocks are told apart by their parent's name, so the colliding object
        // must have a parent here.
        if(collision.gameObject.transform.parent.name == "Trees") {
            GameObject.Find("SoundEffects").GetComponent<SoundEffects>().treeHit.Play();
            Destroy(collision.gameObject);
            Die();
        } else if(collision.gameObject.transform.parent.name == "Rocks") {
            GameObject.Find("SoundEffects").GetComponent<SoundEffects>().rockHit.Play();
            Destroy(collision.gameObject);
            Die();
        } else if(collision.gameObject.name.Contains("Projectile")) {
            collision.gameObject.GetComponent<ProjectileController>().ArrowHit();
            diedFromArrow = true;
            Die();
        }
    }

    /// <summary>
    /// This is public so ClusterSpawner can kill every enemy when the boss level starts. The
    /// player's visibleEnemy is cleared only if it still points here, so another enemy's
    /// registration is left alone.
    /// </summary>
    public void Die() {
        isAlive = false;
        if(GameObject.Find("player").GetComponent<PlayerController>().visibleEnemy == gameObject) {
            GameObject.Find("player").GetComponent<PlayerController>().visibleEnemy = null;
        }
        gameObject.transform.parent.GetComponent<RagdollController>().activateRagdoll();
        gameObject.layer = ragdollLayer;
        gameObject.transform.parent.gameObject.layer = ragdollLayer;

        // This covers two levels of children below this object, plus the Bow under ArmRightBottom,
        // which sits one level deeper.
        foreach (Transform child in gameObject.transform) {
            child.gameObject.layer = ragdollLayer;
            foreach (Transform child2 in child) {
                child2.gameObject.layer = ragdollLayer;
                if (child2.gameObject.name.Contains("ArmRightBottom")) {
                    child2.Find("Bow").gameObject.layer = ragdollLayer;
                }
            }
        }
        // A spear death wins over an arrow death when both flags are set.
        if (diedFromSpear) {
            renderers = GetComponentsInChildren<SpriteRenderer>();
            // Show Spear
            foreach (SpriteRenderer spriteRender in renderers) {
                if (spriteRender.gameObject.name == "Spear") {
                    spriteRender.enabled = true;
                }
            }
        } else if (diedFromArrow) {
            renderers = GetComponentsInChildren<SpriteRenderer>();
            // Show Arrow
            foreach (SpriteRenderer spriteRender in renderers) {
                if (spriteRender.gameObject.name == "Projectile") {
                    spriteRender.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Ignore collision between the enemy and the floors of other enemy groups.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision) {
        // Floors whose CollisionId differs from this enemy's are ignored for the body and for each
        // child except Head, together with that child's own children.
        if (collision.gameObject.name.Contains("enemyFloor") && (collision.gameObject.GetComponent<CollisionId>().collisionId != gameObject.GetComponent<CollisionId>().collisionId)) {
            Physics2D.IgnoreCollision(collision.collider, gameObject.GetComponent<BoxCollider2D>());
            foreach (Transform child in gameObject.transform) {
                if (child.gameObject.name != "Head") {
                    Physics2D.IgnoreCollision(collision.collider, child.gameObject.GetComponent<BoxCollider2D>());
                    foreach (Transform child2 in child) {
                        Physics2D.IgnoreCollision(collision.collider, child2.gameObject.GetComponent<BoxCollider2D>());
                    }
                }
            }
        }
    }

    private void OnBecameInvisible() {
        if (GameObject.Find("player").GetComponent<PlayerController>().visibleEnemy == gameObject) {
            GameObject.Find("player").GetComponent<PlayerController>().visibleEnemy = null;
        }
    }

    public void UnequipSpear() {
        renderers = GetComponentsInChildren<SpriteRenderer>();
        // Hide Spear
        foreach (SpriteRenderer spriteRender in renderers) {
            if (spriteRender.gameObject.name == "Spear") {
                spriteRender.enabled = false;
            }
        }
    }

    private void DrawBow() {
        animator.Play("enemy_bow_draw");
    }

    private void Update() {
        // Once the enemy drops below y = -10, its parent object and every part under it are
        // destroyed.
        if(transform.position.y < -10) {
            Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
