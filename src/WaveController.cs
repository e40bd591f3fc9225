/*
 * Sweeps the object's x from min to max and back again at half a sweep per second. y stays at its
 * starting value and z is set to 0.
 */
using UnityEngine;

public class WaveController : MonoBehaviour
{
    public float min = -1f;
    public float max = +1f;
    private float t;
    float startpos;

    void Start()
    {
        startpos = transform.position.y;
    }

    void Update()
    {
        transform.position = new Vector3 (Mathf.Lerp(min, max,t), startpos, 0f );
        t += 0.5f * Time.deltaTime;

        // Swapping the bounds reverses the direction, so each sweep takes about two seconds.
        if (t > 1f)
        {
            float temp = max;
            max = min;
            min = temp;
            t = 0;
        }
    }
}
