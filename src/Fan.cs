/*
 * Pushes the objects inside its trigger volume with a constant force each physics step while the
 * enabled field is true. The trigger callbacks keep the list of affected objects, and ToggleFan
 * switches the field on and off.
 */
using System.Collections.Generic;
using UnityEngine;


public class Fan : MonoBehaviour
{
    //setting
    public float forceStrength = 100;

    //settings
    public Vector2 forceDirection;

    //script variables
    private Vector2 force;
    private Collider2D volume;

    //affected object list
    public List<GameObject> affectedObjects;

    //test toggle
    public bool enabled;

    void Start()
    {
        
    }
    private void FixedUpdate()
    {
        if (enabled)
        {
            // Example: direction (1,0) and strength 100 give (100,0), which becomes (2,0) per step
            // after scaling by a fixedDeltaTime of 0.02.
            force = forceDirection * forceStrength;

            for (int runs = 0; runs < affectedObjects.Count; runs++)
            {
                // Objects without a Rigidbody2D stay in the list but receive no force.
                if (affectedObjects[runs].GetComponent<Rigidbody2D>() != null)
                {
                    affectedObjects[runs].GetComponent<Rigidbody2D>().AddForce(force * Time.fixedDeltaTime);
                }

            }
        }
    }
    #region list management
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Each entering collider adds its GameObject, so an object with two colliders is listed
        // twice and pushed twice until both colliders exit.
        affectedObjects.Add(col.gameObject);
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        // List.Remove drops only the first matching entry.
        affectedObjects.Remove(col.gameObject);
    }
    #endregion
    //test on/off -- duct taped in to a button
    public void ToggleFan(){
        if(enabled){
            enabled = false;
        }
        else{
            enabled = true;
        }
    }
}
