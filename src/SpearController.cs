/*
 * Drives a thrown spear: while its body is dynamic it turns to face its velocity. On trigger
 * contact it kills an enemy or is picked back up by the player.
 */
using UnityEngine;

public class SpearController : MonoBehaviour
{
    private Rigidbody2D _rb;
    [SerializeField] AudioSource spearHit;

    private int enemyLayer = 21;
    private int spearDroppedLayer = 26;
    private int playerLayer = 9;
    // Start is called before the first frame update
    void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if(_rb.bodyType == RigidbodyType2D.Dynamic)
        {
            Vector2 v = _rb.velocity;
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            // Subtracting 90 degrees points the sprite's local up axis along the velocity: moving
            // right gives angle 0 and a rotation of -90.
            transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
            gameObject.GetComponent<Animator>().SetBool("active", false);
        }
        else if(_rb.bodyType == RigidbodyType2D.Kinematic)
        {
            gameObject.GetComponent<Animator>().SetBool("active", true);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == enemyLayer)
        {
            EnemyController enemyController = collision.gameObject.GetComponent<EnemyController>();
            // The flag is set first so it already holds when Die runs.
            enemyController.diedFromSpear = true;
            enemyController.Die();
            SpearHit();
        }
        else if(collision.gameObject.layer == playerLayer)
        {
            // Destroy takes effect at the end of the frame, so the pickup call below still runs.
            Destroy(gameObject);
            GameObject.Find("player").GetComponent<PlayerController>().equipSpear();
        }
    }

    public void SpearHit()
    {
        // The collider and sprite are turned off at once, so the spear stops hitting and
        // disappears, while the object lives one more second for the sound. Invoke finds the
        // private parameterless Destroy by name.
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        spearHit.Play();
        Invoke("Destroy", 1f);
    }

    private void Destroy()
    {
        Destroy(this.gameObject);
    }
}
