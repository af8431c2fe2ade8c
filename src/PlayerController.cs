/*
 * Runs the player character: it moves right at a fixed speed each physics step, tracks health, and
 * handles helmet, one-hit immunity and spear pickups. Helmet and immunity flags are stored in
 * PlayerPrefs as 0/1 ints, so they persist between scenes and sessions. Start reads them back
 * before applying the helmet's extra hit point. Damage goes through TakeDamage, which uses the
 * helmet first, then immunity, and only then health. At zero health control passes to the
 * GameManager and the RagdollController. While a spear is held and visibleEnemy is set, the next
 * physics step throws the spear on a ballistic arc at that enemy.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField] float speed;
    [SerializeField] private float health;
    [SerializeField] private GameObject spear;
    [SerializeField] private float timeTillHit;
    [SerializeField] private GameObject objectHolder;
    [SerializeField] private GameObject helmet;

    private bool isWearingHelmet;
    private bool isWieldingWeapon;
    private bool isImmune = false;

    private Rigidbody2D rigidBody;
    private Animator animator;

    private bool hasSpear = false;

    public GameObject visibleEnemy;

    private SpriteRenderer[] renderers;

    // Start is called before the first frame update
    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        // Health is reset to 1 here whatever the Inspector holds; a worn helmet then raises it to
        // 2.
        health = 1;
        renderers = GetComponentsInChildren<SpriteRenderer>();

        // A missing key is written as false so later reads and writes find it in place.
        if(PlayerPrefs.HasKey("isWearingHelmet"))
        {
            isWearingHelmet = GetPlayerPrefsBool("isWearingHelmet");
        }
        else
        {
            SetPlayerPrefsBool("isWearingHelmet", false);
        }

        if (PlayerPrefs.HasKey("isImmune"))
        {
            isImmune = GetPlayerPrefsBool("isImmune");
        }
        else
        {
            SetPlayerPrefsBool("isImmune", false);
        }

        if(isWearingHelmet)
        {
            gameObject.transform.Find("Body/Head/Saber_Helmet").GetComponent<SpriteRenderer>().enabled = true;
            // The helmet counts as one extra hit point, which TakeDamage takes away again.
            ChangeHealthByValue(1);
        }
    }

    private void FixedUpdate()
    {
        // Only the horizontal velocity is forced to speed; the vertical part is kept, so gravity
        // still acts.
        rigidBody.velocity = new Vector2(speed, rigidBody.velocity.y);

        if (health <= 0)
        {
            GameOver();
        }
        
        if (hasSpear && visibleEnemy != null)
        {
            ThrowSpear();
        }
    }

    public void ChangeHealthByValue(int value)
    {
        health += value;
    }

    public void SetHealth(int value)
    {
        health = value;
    }

    public float GetHealth()
    {
        return health;
    }

    public void TakeDamage(int damage)
    {
        // The helmet is checked before immunity, so a player with both loses the helmet and keeps
        // immunity. The damage is still subtracted, cancelling the point the helmet added: health
        // 2 minus 1 damage leaves 1.
        if (isWearingHelmet)
        {
            isWearingHelmet = false;
            SetPlayerPrefsBool("isWearingHelmet", false);
            gameObject.transform.Find("Body/Head/Saber_Helmet").GetComponent<SpriteRenderer>().enabled = false;
            // The dropped helmet spawns one unit above the player under objectHolder and gets a
            // leftward impulse of 3.
            GameObject helmetProjectile = Instantiate(helmet, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity, objectHolder.transform);
            helmetProjectile.GetComponent<Rigidbody2D>().AddForce(new Vector2(-3, 0), ForceMode2D.Impulse);
            ChangeHealthByValue(-damage);
        }
        else if (isImmune)
        {
            // Immunity absorbs one hit with no health loss and is then cleared, in PlayerPrefs as
            // well.
            SetImmunity(false);
        }
        else
        {
            ChangeHealthByValue(-damage);
            
        }
    }

    public void SetImmunity(bool value)
    {
        isImmune = value;
        SetPlayerPrefsBool("isImmune", value);
    }

    public bool GetImmunity()
    {
        return isImmune;
    }

    public void TurnOffImmunity()
    {
        isImmune = false;
        SetPlayerPrefsBool("isImmune", false);
    }

    public void SetPlayerPrefsBool(string key, bool state) 
    {
        PlayerPrefs.SetInt(key, state ? 1 : 0); 
    }

    public bool GetPlayerPrefsBool(string key) 
    { 
        // A missing key reads as 0 and so returns false; any stored value other than 1 is also
        // false.
        if(PlayerPrefs.GetInt(key) == 1)
        {
            return true;
        }
        return false;
    }

    public void GameOver()
    {
        GameManager.Instance.GameOver();
        gameObject.GetComponent<RagdollController>().activateRagdoll();
    }

    private void ThrowSpear()
    {
        hasSpear = false;
        animator.SetBool("hasSpear", hasSpear);
        // Renderers are collected again before the held spear is hidden, and equipSpear later
        // loops over this refreshed array.
        renderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer rend in renderers)
        {
            if (rend.gameObject.name == "Spear")
            {
                rend.enabled = false;
            }
        }
        

        Transform target = visibleEnemy.transform;

        Vector3 originOfSpear = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 0);
        // The horizontal gap is widened by an amount proportional to
        // GameManager.Instance.scrollSpeed.
        float x = target.position.x - originOfSpear.x + GameManager.Instance.scrollSpeed * 1.7f;
        float y = target.position.y - originOfSpear.y;
        // Angle and speed are chosen so that the spear covers x and y in timeTillHit seconds under
        // g = 9.81: tan(angle) = (y + g t²/2) / x. With x = 10, y = 0 and t = 1, the angle is
        // about 26 degrees, Vx = 10 and Vy = 4.905.
        float angle = Mathf.Atan((y + 0.5f * 9.81f * (timeTillHit * timeTillHit)) / x);
        float totalVelocity = (x) / (Mathf.Cos(angle) * timeTillHit);
        float Vx = totalVelocity * Mathf.Cos(angle);
        float Vy = totalVelocity * Mathf.Sin(angle);

        GameObject spearProj = Instantiate(spear, originOfSpear, Quaternion.identity, objectHolder.transform);
        spearProj.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        spearProj.GetComponent<Rigidbody2D>().velocity = new Vector2(Vx, Vy);
        spearProj.GetComponent<ScrollingObjectController>().enabled = false;
        spearProj.layer = 22;

        // Clearing the target means another spear is thrown only after visibleEnemy is set again.
        visibleEnemy = null;
    }

    public void equipSpear()
    {
        foreach (SpriteRenderer rend in renderers)
        {
            if (rend.gameObject.name == "Spear")
            {
                rend.enabled = true;
            }
        }
        hasSpear = true;
        animator.SetBool("hasSpear", hasSpear);
    }

    public void EquipHelmet()
    {
        gameObject.transform.Find("Body/Head/Saber_Helmet").GetComponent<SpriteRenderer>().enabled = true;
        ChangeHealthByValue(1);
        isWearingHelmet = true;
    }

    public bool GetHasSpear()
    {
        return hasSpear;
    }
}
