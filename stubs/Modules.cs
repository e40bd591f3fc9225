// Stand-in for the Unity engine's 2D physics, animation, rendering, audio and camera: not Unity,
// only the members that src/ and its host call. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    // Every body has a mass of 1.
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        Vector2 force;
        public float linearVelocityX => linearVelocity.x;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) linearVelocity += force;
            else this.force += force;
        }

        internal void Step()
        {
            linearVelocity += force * Time.fixedDeltaTime;
            force = default;
            transform.position += (Vector3)(linearVelocity * Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour { }
    public class PlatformEffector2D : Behaviour { }
    public class SpringJoint2D : Behaviour { public float frequency; }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Collision2D(GameObject other) => gameObject = other;
    }

    // Parameters are kept by name; a trigger stays set, as there is no state machine to take it.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
        public Bounds bounds;
    }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> playedOneShots = new List<AudioClip>(); // for the host: what PlayOneShot played
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => playedOneShots.Add(clip);
    }

    // An orthographic camera looking along +z.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920, pixelHeight = 1080;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / pixelHeight;
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
        }
    }
}
