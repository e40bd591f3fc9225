/*
 * Shifts this sprite horizontally from its starting x by a fraction of the camera's x position, so
 * layers with different factors move at different rates.
 */
using UnityEngine;

public class ParallaxController : MonoBehaviour
{
    private float length, startpos;
    public GameObject cam;
    public float parallaxEffect;

    void Start()
    {
        startpos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    void Update()
    {
        // Example: a factor of 0.5 with the camera at x=10 puts the sprite 5 units right of where
        // it started.
        float dist = (cam.transform.position.x * parallaxEffect);
        transform.position = new Vector3 (startpos + dist, transform.position.y, transform.position.z);
    }
}
