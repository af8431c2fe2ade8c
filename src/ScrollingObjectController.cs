using UnityEngine;

// This class is attached to all the clustered clones.
// For any given cluster, all the members will scroll at the same speed.
[RequireComponent(typeof(Rigidbody2D))]
public class ScrollingObjectController : MonoBehaviour
{
    private Rigidbody2D rb2d;

    //scrolling object is a class which controls velocity during start, must be responsive to 
    //scroll speed at any given point
    //hence it is set during start, and then modified after
    public float scrollSpeed;

    void Start()
    {
        try
        {
            rb2d = GetComponent<Rigidbody2D>();

            // Each object takes the current global speed when it spawns. After that, only
            // SetScrollSpeed changes it.
            scrollSpeed = GameManager.Instance.scrollSpeed;

            rb2d.velocity = new Vector2(scrollSpeed, 0);
        }
        catch(System.NullReferenceException e)
        {
            Debug.Log("Start, Gameobject name: " + gameObject.name);
        }
    }

    public void SetScrollSpeed(float speed)
    {
        try
        {
            scrollSpeed = speed;
            // rb2d is null if Start has not yet run, for example when this is called in the same
            // frame as the object spawns. The catch stops that error from spreading.
            rb2d.velocity = new Vector2(scrollSpeed, 0);
        } catch
        {
            Debug.Log("SetScrollSpeed, Gameobject name: " + gameObject.name);
        }
    }
}
