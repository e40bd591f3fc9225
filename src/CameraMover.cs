/*
 * Moves the camera at a fixed speed toward the object tagged Player whenever that object leaves a
 * box around the camera, checked every physics step.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour
{
    /// <summary>
    /// Looked up once by tag in Start; FixedUpdate reads it every step.
    /// </summary>
    private GameObject rat;
    public float cameraSpeed;

    void Start()
    {
        rat = GameObject.FindGameObjectWithTag("Player");
    }
    void FixedUpdate()
    {
        // The box reaches 25 units left, right and up from the camera but only 22 units down;
        // inside it the camera stays still.
        if (rat.transform.position.x > gameObject.transform.position.x + 25)
        {
            transform.Translate(Vector3.right * cameraSpeed * Time.fixedDeltaTime);
        }


        if (rat.transform.position.x < gameObject.transform.position.x + -25)
        {
            transform.Translate(Vector3.left * cameraSpeed * Time.fixedDeltaTime);
        }

        if (rat.transform.position.y > gameObject.transform.position.y + 25)
        {
            transform.Translate(Vector3.up * cameraSpeed * Time.fixedDeltaTime);
        }

        if (rat.transform.position.y < gameObject.transform.position.y + -22)
        {
            transform.Translate(Vector3.down * cameraSpeed * Time.fixedDeltaTime);
        }
    }
}
