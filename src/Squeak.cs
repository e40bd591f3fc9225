/*
 * Spawns a squeak bubble a fixed range from a pivot toward a target point, at most once per
 * cooldown. The pivot is turned to face the target, and its forward axis gives both the spawn
 * offset and the bubble's push direction.
 */
using UnityEngine;

public class Squeak : MonoBehaviour
{
    [Tooltip("assign to pivot child object of rat")]
    public GameObject pivot;
    [Tooltip("squeak bubble prefab")]
    public GameObject bubble;
    [Header("setting")]
    public float range = 10;
    public float cooldown = 5;

    //variables
    private float lastS;
    RottaMovement controller;
    GameObject activeBubble;

    void Start()
    {
        controller = gameObject.GetComponent<RottaMovement>();
    }

    public void spawnBubble(Vector3 targetPosition)
    {
        // lastS starts at 0, so taps in the first cooldown seconds of play spawn nothing.
        if(Time.time > lastS + cooldown){
            lastS = Time.time;
            pivot.transform.LookAt(targetPosition);
            // Example: a pivot at the origin facing (3,4,0) with range 10 spawns the bubble at
            // (6,8,0).
            activeBubble = Instantiate(bubble, pivot.transform.position + pivot.transform.forward * range, this.transform.rotation);
            activeBubble.GetComponent<bubble>().forceDirection = pivot.transform.forward;


            Debug.DrawLine(transform.position, transform.position + pivot.transform.forward * range, Color.red, 10);
        }
    }
}
