/*
 * Moves the player character each physics step from the Move and Jump input actions. On the
 * ground, input sets horizontal velocity directly; in the air it builds up a clamped airSpeed.
 * Jumps add an upward impulse, limited by a cooldown coroutine. Collision callbacks with objects
 * tagged ground or Bubble set the airborne and bubble flags that FixedUpdate reads. A screen tap
 * plays a squeak and asks the Squeak component on the same object to spawn a bubble at the tapped
 * world point. The actions and components are looked up in Start, so it must run before
 * FixedUpdate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;


public class RottaMovement : MonoBehaviour
{
    //settings
    public float movementSpeed = 1000;
    public float airSpeedModifier = 2;
    public float jumpHeight = 30;
    public float bubbleJumpHeight = 35;
    public float jumpCooldown = 1f;


    //internal variables
    private Camera gameCam;
    private Vector3 clickPoint;

    /// <summary>
    /// Set only by the collision callbacks; it starts false, so the character counts as grounded
    /// until it first leaves a tagged collider.
    /// </summary>
    private bool airBorne;
    /// <summary>
    /// Kept in unscaled movementSpeed units and multiplied by fixedDeltaTime only when written to
    /// the velocity.
    /// </summary>
    private float airSpeed;
    private float moveHorizontal;

    private bool canJump = true;
    private bool touchingBubble;

    //input actions
    InputAction moveAction;
    InputAction jumpAction;

    //components
    Rigidbody2D rb;
    Animator animator;
    SpriteRenderer spriteRenderer;

    [Header("Audio")]
    public AudioSource ratSource;
    public AudioClip Jump;
    public AudioClip Squeek;
    Squeak squeak;


    void Start()
    {
        ratSource = GetComponent<AudioSource>();
        squeak = gameObject.GetComponent<Squeak>();
        rb = GetComponent<Rigidbody2D>();
        gameCam = Camera.main;
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        moveAction = InputSystem.actions.FindAction("Move");
        jumpAction = InputSystem.actions.FindAction("Jump");
    }

    void FixedUpdate()
    {
        //basic movement and airborne behaviours
        moveHorizontal = moveAction.ReadValue<float>();

        if (moveHorizontal != 0)
        {

            if (airBorne == true)
            {
                // Example: movementSpeed 1000, modifier 2, full input and a 0.02 step add 40 to
                // airSpeed per step. The value is clamped to ±1000, which gives at most 20 units/s
                // of horizontal velocity.
                airSpeed = Mathf.Clamp( (airSpeed + moveHorizontal * movementSpeed * airSpeedModifier * Time.fixedDeltaTime), -movementSpeed, movementSpeed);
                rb.linearVelocity = new Vector2(airSpeed * Time.fixedDeltaTime, rb.linearVelocity.y);

                animator.SetBool("Run", false);
                touchingBubble = false;
            }
            else if (airBorne == false)
            {
                // At the defaults, full input gives 1000 × 0.02 = 20 units/s, the same top speed
                // as in the air.
                rb.linearVelocity = new Vector2(moveHorizontal * movementSpeed * Time.fixedDeltaTime, rb.linearVelocity.y);
                animator.SetBool("Run", true);

                #region sprite flipping
                // The exact comparison with ±1 means only full input flips the sprite; partial
                // stick values keep the current facing.
                if (moveHorizontal == -1)
                {
                    spriteRenderer.flipX = true;
                }
                else if (moveHorizontal == 1)
                {
                    spriteRenderer.flipX = false;
                }
                #endregion
            }
            
        }

        // With no input on the ground, horizontal velocity is zeroed so the character stops at
        // once; in the air it keeps its velocity.
        if(moveHorizontal == 0 && !airBorne){
            rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
            animator.SetBool("Run", false);
        }


        //jumping
        if (jumpAction.IsPressed() && canJump == true && airBorne == false)
        {
            animator.SetBool("Run", false);

            if(touchingBubble == false)
            {

                animator.SetTrigger("Jump");
                // airSpeed takes the unscaled ground speed, so air steering continues from the
                // jump's horizontal speed.
                airSpeed = moveHorizontal * movementSpeed;
                rb.AddForce(new Vector2(0, jumpHeight), ForceMode2D.Impulse);

                StartCoroutine(JumpCoolDown());
            }
            
            // This check and the one above never both run, because the first branch does not
            // change touchingBubble.
            if (touchingBubble == true)
            {

                touchingBubble = true;
                animator.SetTrigger("JumpOnBubble");

                airSpeed = moveHorizontal * movementSpeed;
                rb.AddForce(new Vector2(0, bubbleJumpHeight), ForceMode2D.Impulse);

                StartCoroutine(JumpCoolDown());
            }
        }
    }

    //jumping cooldown
    IEnumerator JumpCoolDown(){
        // Blocks jumping for jumpCooldown seconds and plays the jump sound once per jump.
        canJump = false;
        ratSource.PlayOneShot(Jump);
        yield return new WaitForSeconds(jumpCooldown);
        canJump = true;
    }


    //ground collision detection
    void OnCollisionStay2D(Collision2D collision)
    {
        // OnCollisionStay2D runs for each touching collider every step, so any contact, tagged or
        // not, zeroes airSpeed.
        airSpeed = 0;

        if (collision.gameObject.CompareTag("ground"))
        {
            airBorne = false;
            animator.SetBool("TouchingGround", true);
        }
        if (collision.gameObject.CompareTag("Bubble"))
        {
            airBorne = false;
            animator.SetBool("TouchingGround", true);
            animator.SetBool("TouchingBubble", true);

            touchingBubble = true;
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        //prevents airspeed resetting when the ratte runs off a ledge instead of jumping
        airSpeed = rb.linearVelocityX / Time.fixedDeltaTime;

        // Leaving an untagged collider changes no flags.
        if (collision.gameObject.CompareTag("ground"))
        {
            airBorne = true;
            animator.SetBool("TouchingGround", false);
        }
        if (collision.gameObject.CompareTag("Bubble"))
        {
            airBorne = true;
            animator.SetBool("TouchingGround", false);
            animator.SetBool("TouchingBubble", false);
            touchingBubble = false;
        }
    }

    //"raycasting" -- not done with rays but this works ok
    public void OnScreenTap(InputAction.CallbackContext context)
    {
        // started fires only at the beginning of a tap, so one tap makes at most one spawn
        // request; Squeak's own cooldown can still refuse it.
        if (context.started)
        {
            Debug.Log("TÄP");
            //get click pixel coordinates from context
            Vector2 clickPixel = context.ReadValue<Vector2>();
            ratSource.PlayOneShot(Squeek);

            //convert to world poin
            clickPoint = gameCam.ScreenToWorldPoint(new Vector3(clickPixel.x, clickPixel.y, 10));

            Debug.Log(clickPixel); //debug
            //spawn bubble at point
            squeak.spawnBubble(clickPoint);
        }
    }
}
