/*
 * Walks the object back and forth horizontally between the x positions of two points and pauses
 * idleTime seconds at each end. Only x changes, so the y values of the points are ignored.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class NPCMove : MonoBehaviour
{
    //settings
    [Header("settings")]
    public float speed;
    public float idleTime;
    public Vector2 pointA;
    public Vector2 pointB;

    //internal variables
    private Vector2 currentTarget;
    private float distanceToA;
    private float distanceToB;
    private float lastStopped;

    void Start()
    {
        currentTarget = pointA;
    }

    void FixedUpdate()
    {
        distanceToA = Mathf.Abs(transform.position.x - pointA.x);
        distanceToB = Mathf.Abs(transform.position.x - pointB.x);

        // lastStopped starts at 0, so the NPC also stays still for the first idleTime seconds of
        // play.
        if (lastStopped + idleTime < Time.time)
        {
            // Arrival has to be exact. MoveTowards lands exactly on the target x once it is within
            // one step, which makes the distance 0.
            if (distanceToA == 0)
            {
                currentTarget = pointB;
                lastStopped = Time.time;
            }
            if (distanceToB == 0)
            {
                currentTarget = pointA;
                lastStopped = Time.time;
            }

            // speed is applied per FixedUpdate step and is not scaled by time. z is forced to 0.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(currentTarget.x, transform.position.y, 0), speed);
        }
    }
}
