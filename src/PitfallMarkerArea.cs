using UnityEngine;

public class PitfallMarkerArea : MonoBehaviour
{
    
    private GameObject marker;
    private GameObject objectHolder;

    [SerializeField]
    private GameObject pitfallMarker;

    //assign object holder, similar to what is done in randomCluster (parent becomes object holder instead of cluster)
    private void Start()
    {
        objectHolder = GameObject.Find("SpawnedObjectsHolder");
    }

    //when an pitfall prefab collides (destroyed when pitfall has bridge so it isn't
    //an issue), set it's parent as object holder, set position relative to that of
    //pitfall, and set hasPitfallMarker = true (to prevent more than one marker, asychronous calls led to this).
    private void OnTriggerStay2D(Collider2D collision)
    {
        // The global flag limits the game to one marker at a time, even when several pits overlap
        // this area.
        if(!GameManager.Instance.hasPitfallMarker && GameManager.Instance.bossLevel)
        {

            if (collision.gameObject.layer == 9)
            {
                marker = Instantiate(pitfallMarker, new Vector3(collision.transform.position.x - 7, -0.5f), Quaternion.Euler(0, 0, 90), objectHolder.transform);

                marker.GetComponent<Animator>().SetBool("active", true);

                GameManager.Instance.hasPitfallMarker = true;
            }
        }
    }

    //destroy pitfall marker when it exits pitfall (problem where more than one marker exists)
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (GameManager.Instance.bossLevel)
        {
            if (collision.gameObject.layer == 9 && marker != null)
            {
                // marker is the one this component created. An area whose marker is gone, or that
                // created none because another area had, leaves the flag to the area that holds one.
                Destroy(marker);
                GameManager.Instance.hasPitfallMarker = false;
            }
        }
    }
}
