using UnityEngine;

public class SabertoothController : MonoBehaviour {

    public float speed;
    private int draggedLayer = 14;
    private bool isAlive = true;
    private Rigidbody2D rigidBody;
    private bool playedSound;

    // Use this for initialization
    void Start() {
        rigidBody = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// The first child is driven at the same velocity so the two parts move together.
    /// </summary>
    void FixedUpdate() {
        rigidBody.velocity = new Vector2(speed, rigidBody.velocity.y);
        gameObject.transform.GetChild(0).gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, rigidBody.velocity.y);

        // The flag is set again every physics step while the sabertooth lives, and Die clears it.
        if(isAlive) {
            GameManager.Instance.hasSabretooth = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        // When and if sabertooth hit the player
        if (collision.gameObject.tag == "Player") {
            collision.gameObject.GetComponent<PlayerController>().GameOver();
            GameObject.Find("SoundEffects").GetComponent<SoundEffects>().saberPounce.Play();
            Destroy(gameObject);
        }

        // When and if sabertooth hit the draggable object which is the spear
        if (collision.gameObject.tag == "DraggableObject") {
            Destroy(collision.gameObject);
            Die();
        }
    }

    /// <summary>
    /// Slow the sabertooth doen, make the enemy winded. Play a sound effect and destroy it
    /// </summary>
    public void Die()
    {
        // A negative speed pushes the body backwards while the ragdoll plays out, for the three
        // seconds before it is removed.
        speed = -4f;
        gameObject.GetComponent<RagdollController>().activateRagdoll();
        Invoke("Destroy", 3.0f);
        GameManager.Instance.hasSabretooth = false;
        isAlive = false;
        // The sound plays only once, even if Die is called more than once.
        if (!playedSound) {
            GameObject.Find("SoundEffects").GetComponent<SoundEffects>().arrowHit.Play();
            playedSound = true;
        }
    }
    void Destroy() {
        Destroy(gameObject);
    }
}
