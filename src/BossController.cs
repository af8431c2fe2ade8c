/*
 * Drives the boss on the boss level: it pushes the boss sideways at a speed that drifts down each
 * physics step, shrinks a health bar as hits land, and on death hands control back to the game
 * manager and the cluster spawner. Thrown rocks, trees and projectiles that touch its trigger cost
 * health. A body on the player layer ends the game. A pitfall without a bridge resets its speed.
 * Start finds the cluster spawner by the ObjectSpawner tag, so an object with that tag and a
 * ClusterSpawner must exist when it runs.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Rigidbody2D))]
public class BossController : MonoBehaviour
{
    public Image bossHealth;
    private float health;
    private float maxHealth;
    private Rigidbody2D rigidBody;
    private ClusterSpawner clusterSpawner;

    /// <summary>
    /// Any object on layer 9 that enters the trigger is destroyed and ends the game; see
    /// OnTriggerEnter2D.
    /// </summary>
    private int playerLayer = 9;

    [SerializeField]
    private float speed;
    [SerializeField]
    private float speedWhenHit;
    [SerializeField]
    private float damagePerHit;

    // Start is called before the first frame update
    void Start()
    {
        health = 100f;
        maxHealth = 100f;
        // The rigidbody is fetched, and its velocity driven in FixedUpdate, only when this object
        // is named exactly Boss.
        if (gameObject.name == "Boss")
        {
            rigidBody = GetComponent<Rigidbody2D>();
        }
        clusterSpawner = GameObject.FindWithTag("ObjectSpawner").GetComponent<ClusterSpawner>();
    }

    void FixedUpdate()
    {
        if (gameObject.name == "Boss")
        {
            rigidBody.velocity = new Vector2(speed, rigidBody.velocity.y);
        }

        // Speed falls by 0.01 per physics step until it is no longer above -1.2; from 0 that takes
        // roughly 121 steps.
        if (speed > -1.2)
        {
            speed -= 0.01f;
        }
    }

    private void UpdateHealthBar()
    {
        // The bar's x scale is the fraction of health left: with damagePerHit 10, three hits leave
        // health 70 and a scale of 0.7.
        float ratio = health / maxHealth;
        bossHealth.rectTransform.localScale = new Vector3(ratio, 1, 1);
    }

    public void LoseHealth()
    {
        health -= damagePerHit;
        UpdateHealthBar();
        // On death the game goes back to the difficulty that was set before the boss, pauses
        // scrolling for one second, and awards 1000 points on top of raising the target score by
        // 1000. A pitfall marker still shown is removed, so the next boss level can show one.
        if (health <= 0)
        {
            Destroy(gameObject);
            Destroy(GameObject.Find("Mammoth(Clone)"));
            clusterSpawner.SetClusters(GameManager.Instance.previousClusterDifficulty);
            GameManager.Instance.increaseScore = true;
            GameManager.Instance.scrollSpeed = 0;
            GameManager.Instance.maxScrollSpeed = 0;
            GameManager.Instance.AdjustExistingObjects();
            GameManager.Instance.Invoke("RotateScroll", 1f);
            GameManager.Instance.bossLevel = false;
            GameManager.Instance.AdjustTargetScore(1000);
            GameManager.Instance.AddToScore(1000);

            if(GameObject.Find("PitfallIndicator(Clone)") != null)
            {
                Destroy(GameObject.Find("PitfallIndicator(Clone)"));
                GameManager.Instance.hasPitfallMarker = false;
            }
        }
    }

    private void OnBecameVisible()
    {
        GameObject.Find("BossHealthCanvas").GetComponent<Canvas>().enabled = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name.Contains("Rock") || collision.gameObject.name.Contains("Tree") || collision.gameObject.name.Contains("Projectile"))
        {
            LoseHealth();
            Destroy(collision.gameObject);
            // Rounding a value between 1 and 2 gives 1 below 1.5 and 2 above it, so each hit sound
            // plays about half the time.
            if (Mathf.Round(Random.Range(1f, 2f)) == 1)
            {
                GameObject.Find("SoundEffects").GetComponent<SoundEffects>().mammothHit1.Play();
            }
            else
            {
                GameObject.Find("SoundEffects").GetComponent<SoundEffects>().mammothHit2.Play();
            }
        }else if(collision.gameObject.layer == playerLayer)
        {
            Destroy(collision.gameObject);
            GameManager.Instance.GameOver();
        }
        else if (collision.gameObject.name.Contains("Pitfall") && !(collision.gameObject.GetComponent<PitfallController>().hasBridge))
        {
            // Only a pitfall without a bridge resets the speed, and FixedUpdate then pulls it down
            // again from speedWhenHit.
            speed = speedWhenHit;
        }
    }
}
