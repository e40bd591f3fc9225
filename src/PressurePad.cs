/*
 * Drives a target object from a pad that colliders tagged Player or ButtonPresser press. Depending
 * on the mode flags, a press rotates the target, enables it or disables it. Leaving the pad starts
 * a delayed release that undoes the same change. The pending release coroutine is kept in a field,
 * so a new entry within relTime cancels it and the pad stays pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PressurePad : MonoBehaviour
{
    /// <summary>
    /// Passed to the Animator's Color integer to pick the pad's look; it is not set in fan mode.
    /// </summary>
    public int color;
    private Animator animator;
    private SpriteRenderer spriteRenderer;
    public float relTime = 1f;

    public bool isActivated;
    public GameObject target;
    public bool IsThatOneFuckingGreenRampInTheFirstLevel;
    public bool TurnFanOn;
    /// <summary>
    /// Holds a value only while releaseDelay is waiting to undo a press.
    /// </summary>
    private IEnumerator release;

    void Start()
    {
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Only set up animation if NOT in fan mode
        if (!TurnFanOn)
        {
            animator.SetInteger("Color", color);
            animator.SetBool("Press", false);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.gameObject.CompareTag("ButtonPresser") && !other.gameObject.CompareTag("Player"))
            return;
        
        // Entering again before a pending release cancels it: the pad is still pressed.
        if (release != null)
        {
            StopCoroutine(release);
            release = null;
            // Returning here skips the press actions, because the target is still in its pressed
            // state.
            return;
        }

        isActivated = true;
        Debug.Log("Press");

        // The mode flags are checked in order, so the ramp flag takes priority over TurnFanOn when
        // both are set.
        if (IsThatOneFuckingGreenRampInTheFirstLevel)
        {
            // The rotation is relative: each press adds 90 degrees about z and each completed
            // release subtracts 90.
            target.transform.Rotate(0f, 0f, 90f);
            animator.SetBool("Press", true);
        }
        else if (TurnFanOn)
        {
            target.SetActive(true); // Enable the fan when pressed
        }
        else
        {
            // In the default mode the target is hidden while the pad is pressed and shown again on
            // release.
            target.SetActive(false);
            animator.SetBool("Press", true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("ButtonPresser") || other.gameObject.CompareTag("Player"))
        {
            // The release happens relTime seconds after the presser leaves, not at once.
            release = releaseDelay();
            StartCoroutine(release);
        }
    }

    IEnumerator releaseDelay()
    {
        yield return new WaitForSeconds(relTime);
        // Cleared first so the next entry counts as a fresh press.
        release = null;
        isActivated = false;

        if (IsThatOneFuckingGreenRampInTheFirstLevel)
        {
            target.transform.Rotate(0f, 0f, -90f);
            animator.SetBool("Press", false);
        }
        else if (TurnFanOn)
        {
            target.SetActive(false); // Disable the fan when pressure is released
        }
        else
        {
            target.SetActive(true);
            animator.SetBool("Press", false);
        }

        Debug.Log("Unpress");
    }
}
