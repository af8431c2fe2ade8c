/*
 * Controls an arrow in flight. Each physics step it turns to face its velocity. On collision it
 * damages the player, glances off thrown rocks and trees, or kills a sabertooth, and ArrowHit
 * hides and destroys it with a sound. If it leaves the view while above the player, an indicator
 * is attached as a child and removed when the arrow comes back into view. Otherwise, leaving the
 * view destroys it.
 */
using UnityEngine;

public class ProjectileController : MonoBehaviour {
    private Rigidbody2D _rb;

    [SerializeField]
    private GameObject player;
    [SerializeField]
    private GameObject arrowIndicator;

    [SerializeField]
    private AudioSource arrowHit;
    [SerializeField]
    private AudioSource arrowDeflect;

    private bool isBeingDestroyed;
    /// <summary>
    /// An arrow on layer 22 gets no indicator when it leaves the view.
    /// </summary>
    private int projectileDraggedLayer = 22;

    // Use this for initialization
    private void Start() {
        _rb = GetComponent<Rigidbody2D>();
    }

    // Rotate the arrow depending on the direction its going.
    private void FixedUpdate() {
        // Get the atan value to know what angle to rotte the arrow
        var velocity = _rb.velocity;
        var angle = (Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg);
        // Subtracting 90 lines the local up axis up with the velocity, so moving straight right
        // (angle 0) gives a rotation of -90.
        transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        // Colliding with the player should hurt it and destory the arrow
        if (collision.gameObject.tag == "Player") {
            collision.gameObject.GetComponent<PlayerController>().TakeDamage(1);
            ArrowHit();
        } else {
            if(collision.gameObject.transform.parent != null) {
                // On a deflection, contact with that body is ignored from then on, the arrow
                // becomes dynamic with its collider off, and the method returns before the
                // sabertooth check.
                if (collision.gameObject.transform.parent.name == "Rocks" || collision.gameObject.transform.parent.name == "Trees") {
                    Physics2D.IgnoreCollision(gameObject.GetComponent<BoxCollider2D>(), collision.gameObject.GetComponent<BoxCollider2D>());
                    _rb.bodyType = RigidbodyType2D.Dynamic;
                    gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    arrowDeflect.Play();
                    return;
                }
            }
            
            if (collision.gameObject.name.Contains("Sabertooth")) {
                ArrowHit();
                collision.gameObject.GetComponent<SabertoothController>().Die();
            }
        }
    }

    /// <summary>
    /// Called when an arrow hit unespected per params.
    /// Disable its properties and play a sound effect
    /// </summary>
    public void ArrowHit() {
        isBeingDestroyed = true;
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("SoundEffects").GetComponent<SoundEffects>().arrowHit.Play();
        Destroy(gameObject);
    }

    private void OnBecameInvisible() {
        if (gameObject.transform.position.y > player.transform.position.y && !isBeingDestroyed && gameObject.layer != projectileDraggedLayer) {
            Vector3 position = gameObject.transform.position;
            // The indicator is placed two units below where the arrow left the view.
            position.y -= 2.0f;
            Instantiate(arrowIndicator, position, Quaternion.identity, transform);
        } else {
            Destroy(gameObject);
        }
    }

    private void OnBecameVisible()
    {
        if (transform.childCount > 0)
        {
            // The first child, normally the indicator attached on leaving the view, is destroyed.
            Destroy(transform.GetChild(0).gameObject);
        }
    }
}
