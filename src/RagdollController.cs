/*
 * Turns an animated character into a physics ragdoll on demand. Start picks which parts to collect
 * from substrings of the object's name. Names containing "player" or "Enemy" get humanoid arm and
 * leg chains; names containing "Sabertooth" get the head, jaw, four three-part legs and the tail.
 * activateRagdoll then stops the Animator and switches Body and each collected part to dynamic
 * physics, with their colliders and hinge joints enabled. It depends on Start having run first,
 * because body and bodyParts are filled only there.
 */
using System.Collections.Generic;
using UnityEngine;

public class RagdollController : MonoBehaviour
{
    //player/Enemy parts
    private GameObject body;

    private GameObject armLeftTop;
    private GameObject armLeftBottom;

    private GameObject armRightTop;
    private GameObject armRightBottom;

    private GameObject legLeftTop;
    private GameObject legLeftBottom;

    private GameObject legRightTop;
    private GameObject legRightBottom;

    private GameObject bow;
    private GameObject head;


    //sabertooth parts
    private GameObject jaw;

    private GameObject legFRT;
    private GameObject legFRB;
    private GameObject footFR;

    private GameObject legFLT;
    private GameObject legFLB;
    private GameObject footFL;

    private GameObject legBRT;
    private GameObject legBRB;
    private GameObject footBR;

    private GameObject legBLT;
    private GameObject legBLB;
    private GameObject footBL;

    private GameObject tail;

    /// <summary>
    /// Parts that activateRagdoll hands to physics; Body itself and the bow stay out of this list
    /// and are handled separately.
    /// </summary>
    private List<GameObject> bodyParts = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        // The name checks are case-sensitive substrings, so "player" must be lowercase. A name
        // that matches neither branch leaves body null and this list empty.
        if(this.name.Contains("player") || this.name.Contains("Enemy"))
        {
            body = gameObject.transform.Find("Body").gameObject;

            armLeftTop = body.transform.Find("ArmLeftTop").gameObject;
            // Each lower segment is looked up under its upper segment, so the hierarchy must nest
            // them that way. Otherwise Find returns null and reading .gameObject throws.
            armLeftBottom = armLeftTop.transform.Find("ArmLeftBottom").gameObject;

            armRightTop = body.transform.Find("ArmRightTop").gameObject;
            armRightBottom = armRightTop.transform.Find("ArmRightBottom").gameObject;

            legLeftTop = body.transform.Find("LegLeftTop").gameObject;
            legLeftBottom = legLeftTop.transform.Find("LegLeftBottom").gameObject;

            legRightTop = body.transform.Find("LegRightTop").gameObject;
            legRightBottom = legRightTop.transform.Find("LegRightBottom").gameObject;

            if(this.name.Contains("Enemy"))
            {
                // Only enemies get a bow reference; for the player it stays null, and that makes
                // activateRagdoll skip the bow step.
                bow = armRightBottom.transform.Find("Bow").gameObject;
            }

            bodyParts.Add(armLeftTop);
            bodyParts.Add(armLeftBottom);
            bodyParts.Add(armRightTop);
            bodyParts.Add(armRightBottom);
            bodyParts.Add(legLeftTop);
            bodyParts.Add(legLeftBottom);
            bodyParts.Add(legRightTop);
            bodyParts.Add(legRightBottom);
        }

        if (this.name.Contains("Sabertooth"))
        {
            body = gameObject.transform.Find("Body").gameObject;

            head = body.transform.Find("Head").gameObject;
            jaw = head.transform.Find("Jaw").gameObject;

            legFRT = body.transform.Find("LegFRT").gameObject;
            legFRB = legFRT.transform.Find("LegFRB").gameObject;
            footFR = legFRB.transform.Find("FootFR").gameObject;

            legFLT = body.transform.Find("LegFLT").gameObject;
            legFLB = legFLT.transform.Find("LegFLB").gameObject;
            footFL = legFLB.transform.Find("FootFL").gameObject;

            legBRT = body.transform.Find("LegBRT").gameObject;
            legBRB = legBRT.transform.Find("LegBRB").gameObject;
            footBR = legBRB.transform.Find("FootBR").gameObject;

            legBLT = body.transform.Find("LegBLT").gameObject;
            legBLB = legBLT.transform.Find("LegBLB").gameObject;
            footBL = legBLB.transform.Find("FootBL").gameObject;

            tail = body.transform.Find("Tail").gameObject;

            // Unlike the humanoid branch, the sabertooth's head and jaw join the physics parts.
            bodyParts.Add(head);
            bodyParts.Add(jaw);
            bodyParts.Add(legFRT);
            bodyParts.Add(legFRB);
            bodyParts.Add(footFR);
            bodyParts.Add(legFLT);
            bodyParts.Add(legFLB);
            bodyParts.Add(footFL);
            bodyParts.Add(legBRT);
            bodyParts.Add(legBRB);
            bodyParts.Add(footBR);
            bodyParts.Add(legBLT);
            bodyParts.Add(legBLB);
            bodyParts.Add(footBL);
            bodyParts.Add(tail);
        }

    }

    public void activateRagdoll()
    {
        //Disable animator
        gameObject.GetComponent<Animator>().enabled = false;
        // With the Animator disabled first, it no longer overwrites the part transforms, so the
        // rigidbodies made dynamic here can move them.
        body.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        body.GetComponent<BoxCollider2D>().enabled = true;

        // This is an exact name match, unlike the substring checks in Start, so only an object
        // named exactly "player" loses its root collider.
        if (this.name == "player")
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }

        foreach (GameObject part in bodyParts)
        {
            // Each component is checked separately, so a part missing a rigidbody, collider or
            // joint still gets the others switched on.
            if(part.GetComponent<Rigidbody2D>() != null)
            {
                part.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }

            if (part.GetComponent<BoxCollider2D>() != null)
            {
                part.GetComponent<BoxCollider2D>().enabled = true;
            }

            if(part.GetComponent<HingeJoint2D>() != null)
            {
                part.GetComponent<HingeJoint2D>().enabled = true;
            }
        }

        //enemy bow detach
        if (bow != null)
        {
            // The bow gets its own dynamic body and collider, so it falls as a separate object.
            bow.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            bow.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

}
