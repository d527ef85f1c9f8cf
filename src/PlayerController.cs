/*
 * Drives the grappling swing from the space key or the first touch. Swing unfreezes the body,
 * casts a ray up and right for a hittable surface, and hangs the player from a DistanceJoint2D
 * drawn by a LineRenderer; StopSwing drops the rope. While swinging, FixedUpdate adds rightward
 * speed and shortens the rope when the player is low. Contact with floor walls blocks swinging and
 * starts checks that push a stuck player free or re-cast the rope on leaving the floor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private DistanceJoint2D joint;
    private LineRenderer line;
    private Rigidbody2D rb;

    [SerializeField]
    private LayerMask hittable;
    [SerializeField]
    private Transform mouthPosition;

    private RaycastHit2D hit;

    private bool swinging;

    public GameManager gameManager { get; set; }

    [SerializeField]
    private LayerMask UI;

    [SerializeField]
    private GameObject point;

    private bool isOnWall, checking;


    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        joint = GetComponent<DistanceJoint2D>();
        joint.enabled = false;
        line = GetComponent<LineRenderer>();
        line.enabled = false;
    }

    void Update()
    {
        if (swinging)
        {
            Quaternion rot = Quaternion.LookRotation(new Vector2(transform.position.x, transform.position.y) - hit.point, transform.TransformDirection(Vector2.up));
            // Only z and w of the look rotation are kept, so the body turns about the z axis
            // toward the anchor.
            transform.rotation = new Quaternion(0, 0, rot.z, rot.w);

            line.SetPosition(0, mouthPosition.position);
            line.SetPosition(1, hit.point);
            line.enabled = true;
        }
        else
        {
            transform.rotation = Quaternion.identity;
        }


        // If Space is Pressed
        if(Input.GetKeyDown(KeyCode.Space))
        {
            Swing();
        }

        // If Space is Released
        if (Input.GetKeyUp(KeyCode.Space))
        {
            StopSwing();
        }
        
        // Don't run if on UI with First Touch finger || if gameManager.moving is false
        if (gameManager.moving == false && Input.touchCount > 0)
        {
            // Before the first swing, a touch on a collider in the UI layer returns early, so
            // pressing a menu button does not also swing.
            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            RaycastHit2D touchHit = Physics2D.Raycast(touchPos, Vector2.zero, Mathf.Infinity);

            if (touchHit.transform != null && ((1 << touchHit.transform.gameObject.layer) & UI) != 0)
            {
                return;
            }
        }

        // Normal Touch if above is not triggered
        if(Input.touchCount > 0)
        {
            TouchControls();
        }


    }

    private void FixedUpdate()
    {
        // Make player move faster
        if (swinging && !Physics2D.Raycast(transform.position, Vector2.right, 1.5f, hittable))
        {
            // This adds 1/15 to x velocity each physics step, but only while no hittable surface
            // lies within 1.5 units to the right.
            rb.velocity += Vector2.right / 15f;
        }

        if (swinging && transform.position.y < -15)
        {
            // Below y -15 the rope shortens by 0.05 per step, pulling the player up toward the
            // anchor.
            joint.distance -= 0.05f;
        }
    }

    private void Swing()
    {
        // No rope is cast while the game-over screen shows, while the player touches floor walls,
        // or at or below y -14.
        if (gameManager.gameOverVisable == true || isOnWall || transform.position.y <= -14)
        {
            return;
        }


        rb.constraints = RigidbodyConstraints2D.None;

        // Setting moving starts the death wall advancing in GameManager.FixedUpdate.
        gameManager.moving = true;

        swinging = true;

        // When falling faster than 2, the ray is cast at 45°. Otherwise it uses (1, 2), about 63°
        // up, and either way it reaches 100 units.
        if (rb.velocity.y < -2)
        {
            hit = Physics2D.Raycast(transform.position, new Vector2(1, 1), 100, hittable);
        }
        else 
        {
            hit = Physics2D.Raycast(transform.position, new Vector2(1f, 2 ), 100, hittable);
        }
        // This runs even when nothing is hit, so the first press always closes the menu.
        gameManager.GameStarted();

        Debug.DrawRay(transform.position, rb.velocity.normalized * 2f, Color.blue, 0.1f);

        // With nothing to hang from within reach, no rope is cast.
        if (!hit)
        {
            StopSwing();
            return;
        }

        joint.connectedAnchor = hit.point;
        // The rope length is the current mouth-to-anchor distance, so the joint holds the player
        // where it already is.
        joint.distance = Vector2.Distance(mouthPosition.position, hit.point);



        joint.enabled = true;
    }

    IEnumerator ShortenRope(Vector2 currVel) 
    {
        if (currVel.y < -2)
        {
            yield break;
        }
        for (int i = 0; i < 100; i++)
        {
            joint.distance -= 0.03f;
            rb.velocity += Vector2.right * 0.02f;
            yield return new WaitForEndOfFrame();
        }
    }

    private void StopSwing()
    {
        joint.enabled = false;
        line.enabled = false;
        swinging = false;
    }

    void TouchControls()
    {

        // When Touch BEGINS
        if (Input.GetTouch(0).phase == TouchPhase.Began)
        {
            Swing();
        }

        // When Touch ENDS
        if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            StopSwing();
        }
    }

    private void OnCollisionEnter2D(Collision2D c)
    {
        // Only walls whose parent block sits at y -14 count as floor.
        if (c.gameObject.tag == "Wall" && c.transform.parent.position.y == -14)
        {
            isOnWall = true;

            StopSwing();

            // Checking if hes stuck
            if (checking == false)
            {

                // The checking flag keeps at most one StillCheck running.
                StartCoroutine(StillCheck());
            }
        }

        if (c.gameObject.tag == "Wall")
        {
            // Touching any wall forfeits the current obstacle's bonus.
            GameManager.Instance.hasHitWall = true;
        }
    }

    private void OnCollisionStay2D(Collision2D c) 
    {
        if (c.gameObject.tag == "Wall" && c.transform.parent.position.y == -14)
        {
            isOnWall = true;

            // Checking if hes stuck
            if (checking == false)
            {
                StartCoroutine(StillCheck());
            }
        }
    }

    private void OnCollisionExit2D(Collision2D c)
    {
        if (c.gameObject.tag == "Wall" && c.transform.parent.position.y == -14)
        {
            isOnWall = false;
            // After 0.15 s the rope is re-cast if the player is still off the floor and space is
            // held or a finger is down.
            StartCoroutine(SwingCheck());
        }
    }

    IEnumerator SwingCheck()
    {
        yield return new WaitForSeconds(0.15f);
        if (!isOnWall)
        {
            if (Input.GetKey(KeyCode.Space) || Input.touchCount > 0)
            {
                Swing();
            }
        }
    }

    IEnumerator StillCheck()
    {
        checking = true;
        yield return new WaitForSeconds(0.4f);

        Debug.Log(rb.velocity.magnitude);

        // After 0.4 s, a speed of 1 or less while still on the floor earns a push of 4 to the
        // right.
        if (rb.velocity.magnitude <= 1)
        {
            if (rb.velocity.magnitude >= -1)
            {
                if (isOnWall == true)
                {
                    rb.velocity += Vector2.right * 4;
                }
            }
        }
        checking = false;
    }

    public Vector2 GetVelocity()
    {
        // Only horizontal speed is returned, and Background scales it by -0.75 to drift its
        // particles.
        return new Vector2(rb.velocity.x, 0);
    }
}
