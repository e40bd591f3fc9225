// Plays the host's part for one small level built in code, as Unity and a scene would, and prints what each part did.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

// Tagged MainCamera so that Camera.main, which looks the camera up by that tag, finds it.
var camera = new GameObject { tag = "MainCamera" };
camera.transform.position = new Vector3(0, 0, -10);
camera.AddComponent<Camera>().orthographicSize = 30; // 18 pixels a unit
camera.AddComponent<CameraMover>().cameraSpeed = 10;

// The Player tag is what the pressure pads and the jukebox expect of whoever presses them, as the
// tests show.
var rat = new GameObject { tag = "Player" };
var body = rat.AddComponent<Rigidbody2D>();
var animator = rat.AddComponent<Animator>();
var sprite = rat.AddComponent<SpriteRenderer>();
var ratSound = rat.AddComponent<AudioSource>();
var ratCollider = rat.AddComponent<Collider2D>();
var movement = rat.AddComponent<RottaMovement>();
(movement.Jump, movement.Squeek) = (new AudioClip { name = "Jump" }, new AudioClip { name = "Squeek" });
var squeak = rat.AddComponent<Squeak>();
// The pivot is parented while both it and the rat sit at the origin, so it stays on the rat and
// follows it.
squeak.pivot = new GameObject();
squeak.pivot.transform.parent = rat.transform;
// Only its tag matters: the rat tells ground from bubble by the tag of what it touches, and the
// tests give 30 for a ground jump and 35 for a bubble jump.
var ground = new GameObject { tag = "ground" };

// The Bubble tag lets FindGameObjectWithTag below find the copy a tap spawns, since the prefab
// itself leaves the scene.
var bubblePrefab = new GameObject { tag = "Bubble" };
bubblePrefab.AddComponent<Collider2D>();
bubblePrefab.AddComponent<PlatformEffector2D>();
bubblePrefab.AddComponent<SpringJoint2D>();
var bubbleScript = bubblePrefab.AddComponent<bubble>();
bubbleScript.type = bubble.bubbleType.squeak;
var bubbleTrigger = new GameObject();
bubbleTrigger.transform.parent = bubblePrefab.transform;
// Instantiate points references inside a copy at the copy, so each spawned bubble's trigger
// reports to its own bubble script and not to this prefab.
bubbleTrigger.AddComponent<childTrigger>().parentScript = bubbleScript;
// Engine.Prefab takes the prefab and its child out of the scene, so they never run Start or Update
// and only their copies act.
squeak.bubble = Engine.Prefab(bubblePrefab);

var backdrop = new GameObject();
backdrop.AddComponent<SpriteRenderer>();
var parallax = backdrop.AddComponent<ParallaxController>();
(parallax.cam, parallax.parallaxEffect) = (camera, 0.5f);
var wave = new GameObject();
wave.AddComponent<WaveController>();
var npc = new GameObject();
npc.transform.position = new Vector3(5, 0, 0);
var patrol = npc.AddComponent<NPCMove>();
(patrol.speed, patrol.idleTime, patrol.pointA, patrol.pointB) = (0.1f, 1, new Vector2(0, 0), new Vector2(10, 0));

// The fan's script is enabled but its object is hidden, and the loop skips inactive objects, so
// the fan pushes nothing until its pad shows it.
var fan = new GameObject().AddComponent<Fan>();
(fan.enabled, fan.forceDirection) = (true, new Vector2(0, 1));
fan.gameObject.SetActive(false);
var crate = new GameObject().AddComponent<Rigidbody2D>();
// SendMessage reaches scripts on the hidden object too, so the crate is already inside the fan's
// trigger when the pad later shows it.
fan.gameObject.SendMessage("OnTriggerEnter2D", crate.gameObject.AddComponent<Collider2D>());
// A pad with neither flag below works as a door that hides its target while pressed.
PressurePad fanPad = Pad(fan.gameObject), rampPad = Pad(new GameObject()), doorPad = Pad(new GameObject());
fanPad.TurnFanOn = true;
rampPad.IsThatOneFuckingGreenRampInTheFirstLevel = true;

var talent = new GameObject().AddComponent<AudioTalent>();
talent.audioSource = talent.gameObject.AddComponent<AudioSource>();
talent.buttonText = new GameObject().AddComponent<TMP_Text>();
var jukebox = new GameObject();
jukebox.AddComponent<Interactable>().onInteractEvent.AddListener(talent.ToggleMusic);
var levelEnd = new GameObject();
levelEnd.AddComponent<LevelEndScript>().loadSceneId = 1;

// FindAction gives null for a name missing from InputSystem_Actions.inputactions, so all three
// must be defined there.
InputAction move = InputSystem.actions.FindAction("Move"), jump = InputSystem.actions.FindAction("Jump"), tap = InputSystem.actions.FindAction("ScreenTap");
tap.started += movement.OnScreenTap; // as the scene's PlayerInput would

// Nothing detects collisions, so Play repeats OnCollisionStay2D for this object every step; null
// means the rat is in the air.
GameObject standingOn = ground;
void Play(float seconds)
{
    // Steps are 0.02 s, so Play(2) runs 100 steps and Play(0.02f) one.
    for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++)
    {
        Engine.Step();
        // The bool test is false both for null and for a destroyed object.
        if (standingOn) rat.SendMessage("OnCollisionStay2D", new Collision2D(standingOn));
    }
}
void Leave()
{
    // After the exit message the rat no longer counts as touching that object.
    rat.SendMessage("OnCollisionExit2D", new Collision2D(standingOn));
    standingOn = null;
}
void Land(GameObject on)
{
    // Landing is faked, as nothing pulls the rat down or stops it: vertical velocity goes to zero
    // and the rat is put at the height of what it lands on.
    body.linearVelocity = new Vector2(body.linearVelocity.x, 0);
    rat.transform.position = new Vector3(rat.transform.position.x, on.transform.position.y, 0);
    standingOn = on;
}
void Jump()
{
    // Jump is held for one step only; held longer, it would fire again once its wait is over, as
    // the tests show a second push about 1 s later.
    jump.value = 1f;
    Play(0.02f);
    jump.value = 0f;
    Leave();
}
void Show(string job, string what) => Console.WriteLine($"[{Time.time:F2}s] {job}: {what}");

move.value = 1f;
// Two seconds at full input; the tests give 20 units a second on the ground.
Play(2);
Show("run", $"rat at {rat.transform.position}, velocity {body.linearVelocity}, Run {animator.GetBool("Run")}, flipX {sprite.flipX}");
Show("camera", $"at {camera.transform.position}; backdrop x {backdrop.transform.position.x:F2}; wave at {wave.transform.position}; NPC at {npc.transform.position}");
Jump();
Play(0.1f);
Show("jump", $"Jump trigger {animator.GetBool("Jump")}, velocity in the air {body.linearVelocity}");
Play(0.4f);
Land(ground);
move.value = 0f;
Play(2.5f);
Show("stop", $"no input on the ground: velocity {body.linearVelocity}; camera at {camera.transform.position}");

// The 15-by-20 offset has length 25, so the bubble's forceDirection comes out as (0.60, 0.80), the
// direction the tests get from a 3-4-5 offset.
Vector3 tapAt = rat.transform.position + new Vector3(15, 20, 0);
// Turns the world point into the pixel that ScreenToWorldPoint maps back: the screen centre is
// (960, 540) at 18 pixels a unit, so 15 units right of the camera is 960 + 270.
tap.Start(new Vector2(960 + (tapAt.x - camera.transform.position.x) * 18, 540 + tapAt.y * 18));
var spawned = GameObject.FindGameObjectWithTag("Bubble");
Show("squeak", $"tap at {tapAt}: bubble at {spawned.transform.position}, forceDirection {spawned.GetComponent<bubble>().forceDirection}");
Play(0.02f);
Leave();
// The tests show the child trigger adding ten times forceDirection at once to the velocity of what
// enters it.
spawned.transform.GetChild(0).gameObject.SendMessage("OnTriggerEnter2D", ratCollider);
Show("bubble", $"spring frequency {spawned.GetComponent<SpringJoint2D>().frequency}; the child trigger pushed the rat to {body.linearVelocity}");
// A touch starts the bubble's 2 s countdown to its destruction.
spawned.SendMessage("OnCollisionEnter2D", new Collision2D(rat));
// Standing on an object tagged Bubble makes the next jump a bubble jump.
Land(spawned);
Play(0.02f);
Jump();
Show("bubble jump", $"JumpOnBubble {animator.GetBool("JumpOnBubble")}, velocity {body.linearVelocity}; sounds {string.Join(", ", ratSound.playedOneShots.ConvertAll(c => c.name))}");
Play(2);
Show("bubble", $"destroyed 2 s after the touch: {spawned == null}");

// The rat is tagged Player, which presses every pad.
foreach (var pad in new[] { fanPad, rampPad, doorPad }) pad.gameObject.SendMessage("OnTriggerEnter2D", ratCollider);
Play(1);
Show("pads", $"fan shown {fan.gameObject.activeSelf}, ramp turned to {rampPad.target.transform.rotation * Vector3.right}, door shown {doorPad.target.activeSelf}");
Show("fan", $"pushed the crate for 1 s: velocity {crate.linearVelocity}");
foreach (var pad in new[] { fanPad, rampPad, doorPad }) pad.gameObject.SendMessage("OnTriggerExit2D", ratCollider);
Play(1.1f);
Show("pads", $"released: fan shown {fan.gameObject.activeSelf}, ramp {rampPad.target.transform.rotation * Vector3.right}, door shown {doorPad.target.activeSelf}");
Show("npc", $"at {npc.transform.position}");

// The E press counts while the rat is inside the jukebox's trigger and is ignored after it has
// left.
foreach (var message in new[] { "OnTriggerStay2D", "OnTriggerExit2D" })
{
    jukebox.SendMessage(message, ratCollider);
    // Engine.Press makes GetKeyDown true in the next step only.
    Engine.Press(KeyCode.E);
    Play(0.02f);
    Show("interact", $"E after {message}: music playing {talent.audioSource.isPlaying}, label {talent.buttonText.text}");
}

// Loading scene 1 clears every object of this scene, the rat with it.
levelEnd.SendMessage("OnTriggerEnter2D", ratCollider);
Show("level end", $"scene {SceneManager.GetActiveScene().buildIndex} loaded; the rat is gone: {rat == null}");

// Each pad gets an Animator, on which the tests read its Color and Press parameters.
PressurePad Pad(GameObject target)
{
    var pad = new GameObject().AddComponent<PressurePad>();
    pad.gameObject.AddComponent<Animator>();
    pad.target = target;
    return pad;
}
