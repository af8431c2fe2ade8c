using UnityEngine;

//controls the player's ability to drag specific object to create bridges, defeat enemies, etc.
[RequireComponent(typeof(Rigidbody2D))]
public class DragController : MonoBehaviour
{
    /// <summary>
    /// Offsets from the dragged object to this hitbox, taken once when the drag starts; they are
    /// stored but not read elsewhere in this class.
    /// </summary>
    private float deltaX;
    private float deltaY;

    private GameObject objectBeingDragged;
    
    [SerializeField]
    private GameObject currency;

    [SerializeField]
    private GameObject spear;

    private GameObject objectHolder;

    //true if the trigger hitbox hasn't collided with a specific object to drag
    private bool moveAllowed = true;
    
    //variables holding the correct layers for the objects
    private int draggableObjectLayer = 11;
    private int plantLayer = 12;
    private int draggingLayer = 13;
    private int draggedLayer = 14;
    private int projectileLayer = 18;
    private int projectileDraggedLayer = 22;
    private int currencyLayer = 25;
    private int spearDroppedLayer = 26;
    private int spearDraggingLayer = 27;
    
    //setting GameManager.isTouching to true helps with detecting whether the player is currently interacting
    //with objects
    private void Start()
    {
        GameManager.Instance.isTouching = true;
        objectHolder = GameObject.Find("SpawnedObjectsHolder");
    }

    //Triggered when the trigger component of the dragContainer object detects a 
    //dragable object. (e.g. tree, rock, abalone).
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //add a spring joint to the mouse drag prefab to help with smoothening out the dragging 
        //(can be seen in unity engine)
        if (moveAllowed)
        {
            // Only these layers start a drag. Objects on the dragging layers are excluded, so an
            // object already held cannot be grabbed a second time.
            if (collision.gameObject.layer == projectileLayer || collision.gameObject.layer == draggableObjectLayer || collision.gameObject.layer == draggedLayer || collision.gameObject.layer == currencyLayer || collision.gameObject.layer == spearDroppedLayer)
            {
                objectBeingDragged = collision.gameObject;
                deltaX = transform.position.x - objectBeingDragged.transform.position.x;
                deltaY = transform.position.y - objectBeingDragged.transform.position.y;

                //assign the layer for dragging
                if (objectBeingDragged.name.Contains("Spear"))
                {
                    objectBeingDragged.layer = spearDraggingLayer;
                }
                else
                {
                    objectBeingDragged.layer = draggingLayer;
                }

                // Cleared so that later trigger contacts during the same touch cannot attach a
                // second spring joint to another object.
                moveAllowed = false;

                objectBeingDragged.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                // The joint sits on this hitbox and pulls the object toward it. A distance of 0
                // keeps the object centred on the finger, and damping 0.5 keeps it from
                // oscillating.
                gameObject.AddComponent<SpringJoint2D>();

                SpringJoint2D springJoint2D = gameObject.GetComponent<SpringJoint2D>();

                springJoint2D.connectedBody = collision.gameObject.GetComponent<Rigidbody2D>();
                springJoint2D.autoConfigureDistance = false;
                springJoint2D.distance = 0f;
                springJoint2D.dampingRatio = 0.5f;

                objectBeingDragged.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                // The high drag damps the spring's pull while the object is held. It is reset to 0
                // when the object is released.
                objectBeingDragged.GetComponent<Rigidbody2D>().drag = 5f;

                //if the draggable object is a rock or tree, it can be dragged across pitfalls
                //plays the intended sound effect
                if (objectBeingDragged.name.Contains("Tree") || objectBeingDragged.name.Contains("Rock"))
                {
                    GameManager.Instance.isDraggingPitfallObject = true;
                    objectBeingDragged.GetComponent<AudioSource>().Play();
                } 

                GameManager.Instance.isDragging = true;
                // Returning here means that grabbing an object never also knocks a spear off an
                // enemy on the same contact.
                return;
            }
        }

        //gets the killed enemy to drop spear when mouse / finger comes into contact
        //also allows killed enemy to drop loot when they can be dragged (interacted) with again 
        if (collision.gameObject.layer == 24 && collision.gameObject.name == "Body" && collision.gameObject.GetComponent<EnemyController>().diedFromSpear)
        {
            GameObject spearObject = Instantiate(spear, collision.transform.position, Quaternion.identity, objectHolder.transform);
            // On the dropped-spear layer the new spear can be grabbed by a later touch.
            spearObject.layer = spearDroppedLayer;
            collision.gameObject.GetComponent<EnemyController>().diedFromSpear = false;
            collision.gameObject.GetComponent<EnemyController>().UnequipSpear();
        }
    }

    //called from GameManager.cs when mouse / finger is off
    public void Destroy()
    {
        //manages layer of destroyed object
        if (objectBeingDragged != null)
        {
            // Only an object this hitbox actually grabbed has its layer restored. An object
            // already moved to another layer, such as one turned into a bridge, is left alone.
            if (objectBeingDragged.layer == draggingLayer || objectBeingDragged.layer == spearDraggingLayer)
            {
                objectBeingDragged.GetComponent<Rigidbody2D>().drag = 0f;

                //projectiles are set to the dragged projectile layer, spears to the dropped spear layer,
                //all other objects to the dragged layer
                if (objectBeingDragged.name.Contains("Projectile"))
                {
                    objectBeingDragged.layer = projectileDraggedLayer;
                } else if (objectBeingDragged.name.Contains("Spear"))
                {
                    objectBeingDragged.layer = spearDroppedLayer;
                } else
                {
                    objectBeingDragged.layer = draggedLayer;
                }

                objectBeingDragged = null;
                GameObject.Find("SoundEffects").GetComponent<SoundEffects>().swipeSound.Play();
            }
        }
        GameManager.Instance.isDragging = false;
        GameManager.Instance.isDraggingPitfallObject = false;
        //destroy the hitbox object, no longer needed
        Destroy(gameObject);
        // This runs after Destroy(gameObject), which is deferred to the end of the frame, so the
        // flag is still set while the object is being removed.
        GameManager.Instance.isTouching = false;
    }

    public bool GetMoveAllowed()
    {
        return moveAllowed;
    }
}
