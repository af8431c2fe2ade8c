using UnityEngine;

// This class repositions the background (horizontally only, 
// doesn't has to be adjustable to be vertical)
// So the background is always in view.
public class RepeatingBackgroundController : MonoBehaviour
{
    private Renderer renderer;
    private float groundHorizontalLength;

    private void Awake()
    {
        renderer = GetComponent<Renderer>();
        groundHorizontalLength = renderer.bounds.size.x;
    }

    private void Update()
    {
        //if in boss level, the background moves to the right since the player faces the left
        if(GameManager.Instance.bossLevel)
        {
           // Two background tiles leapfrog each other. A tile that has scrolled one full width out
           // of view jumps two widths ahead, to the far side of the other tile.
           if (transform.position.x > groundHorizontalLength)
            {
                RepositionBackground();
            }     
        } else
        {
            if (transform.position.x < -groundHorizontalLength)
            {
                RepositionBackground();
            }
        }
    }

    private void RepositionBackground()
    {
        //if in boss level, the background moves to the right since the player faces the left
        if (GameManager.Instance.bossLevel)
        {
            // Moving 2× the width places this tile right after its partner. For example, with a
            // width of 20 a tile at -20.1 moves to 19.9.
            Vector2 offset = new Vector2(groundHorizontalLength * -2, 0);
            transform.position = (Vector2)transform.position + offset;
        } else
        {
            Vector2 offset = new Vector2(groundHorizontalLength * 2, 0);
            transform.position = (Vector2)transform.position + offset;
        }
    }
}
