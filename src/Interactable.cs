/*
 * Invokes a configurable UnityEvent when E is pressed while a Player-tagged collider is inside
 * this trigger. The trigger callbacks set and clear the active flag that Update reads.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
    public UnityEvent onInteractEvent;
    public bool active;

    private void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding E invokes the event
        // once.
        if (active && Input.GetKeyDown(KeyCode.E))
        {
            onInteractEvent.Invoke();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            active = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            active = false;
        }
    }
}
