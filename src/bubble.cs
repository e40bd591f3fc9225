/*
 * Sets up a bubble by its type when it starts. The spring frequency comes from springElasticity,
 * and speech bubbles have their platform effector switched off. Squeak bubbles destroy themselves
 * after a passive timeout, or shortly after any collision. A child trigger passes entering objects
 * to ChildTriggerEnter, which gives each Rigidbody2D an impulse along forceDirection; Squeak sets
 * that direction right after instantiating.
 */
using UnityEngine;
using UnityEngine.Rendering.VirtualTexturing;
using UnityEngine.UIElements;

public class bubble : MonoBehaviour
{
    //setting
    [SerializeField] private float destroyTimeTouch = 2;
    [SerializeField] private float destroyTimePassive = 60;
    /// <summary>
    /// Written to SpringJoint2D.frequency in Start; higher values make the spring stiffer.
    /// </summary>
    [SerializeField, Tooltip("how hard the bubble resists external forces")] private float springElasticity = 5;
    [SerializeField] private float pushForce = 10;

    //script variables
    private Collider2D col;
    private PlatformEffector2D affector;
    private SpringJoint2D spring;

    //settings
    [Header("settings")]
    public bubbleType type;

    [Header("internal variables")]
    public Vector3 forceDirection;
    private Vector3 force;

    #region monovars
    void Start()
    {
        col = gameObject.GetComponent<Collider2D>();
        affector = gameObject.GetComponent<PlatformEffector2D>();
        spring = gameObject.GetComponent<SpringJoint2D>();

        if(spring)
        {
            spring.frequency = springElasticity;
        }

        // Only a warning; the bubble still starts.
        if (affector == null && type != bubbleType.speech)
        {
            Debug.LogWarning(type + " bubble requires platform effector to function properly");
        }

        if(col != null)
        {
            //special upbub behaviours
            if(type == bubbleType.speech && affector != null)
            {
                affector.enabled = false;
            }
            if (type == bubbleType.squeak) {
                Debug.Log("passively destroying");
                // Schedules removal destroyTimePassive seconds after the bubble starts.
                Destroy(gameObject, destroyTimePassive);
            }
        }
        else{
            Debug.LogWarning("bubble has no collider");
        }
    }

    private void FixedUpdate()
    {
        force = forceDirection * pushForce;
    }
    #endregion
    #region triggers
    private void OnCollisionEnter2D(Collision2D collision){
        if(type == bubbleType.squeak){
            Debug.Log("touched. destroying");
            // Each collision schedules another removal destroyTimeTouch seconds later; whichever
            // timer runs out first removes the bubble.
            Destroy(gameObject, destroyTimeTouch);
        }
    }

    //attached from a child
    public void ChildTriggerEnter(GameObject foundObject){
        if (foundObject.GetComponent<Rigidbody2D>() != null){
            // Example: forceDirection (0.6,0.8,0) and pushForce 10 give an impulse of (6,8),
            // whatever the object's current speed.
            foundObject.GetComponent<Rigidbody2D>().AddForce(forceDirection * pushForce, ForceMode2D.Impulse);
        }
    }
    #endregion
    //enums
    public enum bubbleType{thought, speech, shout, squeak}
}
