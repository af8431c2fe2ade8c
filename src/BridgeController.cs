using UnityEngine;

public class BridgeController : MonoBehaviour
{
    //gameobject where the bridge pieces will apply force, is a custom object manually placed near each bridge
    //for each difficulty level (e.g. one of this gameObject is placed for the wood bridge and one for the rock bridge
    [SerializeField]
    private GameObject forcePoint;

    private void FixedUpdate()
    {
        //the bridge animation plays while a sabretooth is present
        if (GameManager.Instance.hasSabretooth)
        {
            gameObject.GetComponent<Animator>().SetBool("active", true);
        } else
        {
            gameObject.GetComponent<Animator>().SetBool("active", false);
        }
    }

    //explodes when clicked by finger, alists all of its tilemap bridge
    //pieces and playes the sound efffect for an explosion
    private void OnMouseUpAsButton()
    {
        // The pit is restored to its dangerous state first: layer 15 and both colliders turned
        // back on, so the player can fall in again.
        transform.parent.GetComponent<PitfallController>().hasBridge = false;
        transform.parent.gameObject.layer = 15;
        transform.parent.GetComponent<BoxCollider2D>().enabled = true;
        transform.parent.GetComponent<EdgeCollider2D>().enabled = true;

        int bridgePieces = gameObject.transform.childCount;

        for (int i = 0; i < bridgePieces; i++)
        {
            if (i == bridgePieces) return;
            Rigidbody2D rb2d = gameObject.transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>();
            // This detaches the bridge from the pit on the first pass, so destroying the pit later
            // does not take the pieces with it.
            transform.parent = null;
            rb2d.bodyType = RigidbodyType2D.Dynamic;
            // Every piece gets an upward impulse of 15 to 20 at the force point, plus a sideways
            // kick from -10 to 9, since int Range excludes the maximum.
            rb2d.AddForceAtPosition(new Vector2(Random.Range(-10, 10), Random.Range(15, 20)), forcePoint.transform.position, ForceMode2D.Impulse);

        }

        // Detaching first keeps the flying pieces alive when this bridge object is destroyed. They
        // remove themselves once they fall below y = -15.
        gameObject.transform.DetachChildren();
        GameObject.Find("SoundEffects").GetComponent<SoundEffects>().bridgeExplode.Play();
        Destroy(gameObject);
    }
}
