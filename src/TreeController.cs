/*
 * Shakes the tree while a touch is held and nothing is being dragged; when hit, it hides the tree,
 * disables its box collider, plays the hit sound and destroys it one second later.
 */
using UnityEngine;

public class TreeController : MonoBehaviour
{
    [SerializeField]
    private AudioSource treeHit;

    //same script as rock but with tree
    private void FixedUpdate()
    {
        if (GameManager.Instance.isTouching && !GameManager.Instance.isDragging)
        {
            gameObject.GetComponent<Animator>().SetBool("active", true);
        }
        else
        {
            gameObject.GetComponent<Animator>().SetBool("active", false);
        }
    }

    //trigger hit animation, destroy 
    public void TreeHit()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        treeHit.Play();
        // Invoke calls the parameterless Destroy below by name after one second.
        Invoke("Destroy", 1);
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
}
