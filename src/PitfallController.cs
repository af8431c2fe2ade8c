using UnityEngine;

public class PitfallController : MonoBehaviour
{
    [SerializeField]
    private GameObject woodBridge;

    [SerializeField]
    private GameObject rockBridge;

    [SerializeField]
    private GameObject pitfallMarker;

    [SerializeField]
    private float markerDistance;

    public bool hasBridge;
    private bool gaveHelmet = false;

    private GameObject player;

    private GameObject marker;

    //get a reference of the player
    private void Start()
    {
        player = GameObject.Find("player");
    }

    //activate animation when a rock or tree is clicked on, indicating to the player
    //that it is an object that can be dragged
    private void FixedUpdate()
    {
        if (GameManager.Instance.isDraggingPitfallObject && !hasBridge)
        {
            gameObject.GetComponent<Animator>().SetBool("active", true);
        }
        else
        {
            gameObject.GetComponent<Animator>().SetBool("active", false);
        }
    }

    //if player remains in pitfall hitbox after falling in, game over. 
    //if sabertooth, gives player helmet and kills sabertooth.
    private void OnTriggerStay2D(Collider2D collision)
    {
        // A stay trigger is used, not an enter trigger, so a player who is inside when the bridge
        // breaks still loses.
        if (collision.transform.tag == "Player" && !hasBridge)
        {
            collision.gameObject.GetComponent<PlayerController>().GameOver();
        } else if (collision.gameObject.name.Contains("Sabertooth") && !hasBridge)
        {
            if(!gaveHelmet)
            {
                GameObject.Find("player").GetComponent<PlayerController>().EquipHelmet();
                // gaveHelmet belongs to each pit, so each pit can give at most one helmet, though
                // several sabretooths can die in it.
                gaveHelmet = true;
            }
            collision.gameObject.GetComponent<SabertoothController>().Die();
        }   
    }

    //creates bridge when rock or tree is placed on pitfall
    //remove collision from pitfall
    //destroy rock or tree
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A pit with a bridge ignores further objects, so one pit takes only one rock or tree.
        if (collision.gameObject.tag == "DraggableObject" && !hasBridge)
        {
            if (collision.gameObject.name.Contains("Tree"))
            {
                GameObject createdBridge = Instantiate(woodBridge, transform.position, transform.rotation);
                createdBridge.transform.parent = gameObject.transform;
            } else if(collision.gameObject.name.Contains("Rock"))
            {
                GameObject createdBridge = Instantiate(rockBridge, transform.position, transform.rotation);
                createdBridge.transform.parent = gameObject.transform;
            }

            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            gameObject.GetComponent<EdgeCollider2D>().enabled = false;
            Destroy(collision.gameObject);
            hasBridge = true;
            // Layer 17 marks the pit as bridged. Exploding the bridge sets it back to 15.
            gameObject.layer = 17;
        }

    }
}
