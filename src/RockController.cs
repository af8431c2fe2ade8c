using UnityEngine;

public class RockController : MonoBehaviour
{
    //animates the rock if it is not being dragged (shake animation) to
    //indicate that it can be dragged
    private void FixedUpdate()
    {
        // The shake hint runs only while the screen is touched and nothing is being dragged.
        if (GameManager.Instance.isTouching && !GameManager.Instance.isDragging)
        {
            gameObject.GetComponent<Animator>().SetBool("active", true);
        }
        else
        {
            gameObject.GetComponent<Animator>().SetBool("active", false);
        }
    }
}
