/*
 * Unit tests that build small scenes on the Engine loop, drive them frame by frame and check what
 * the game's scripts did. Each test places objects, sets input action values or sends collision
 * and trigger messages itself, since Engine detects no contacts. It then advances time with
 * Engine.Step (one 0.02 s frame) or Engine.Run and asserts velocities, positions, Animator
 * parameters, played sounds or destruction. Rat builds the player with its camera and leaves it
 * touching a tagged object, Bubble builds bubble objects, and Contact and Enter wrap SendMessage
 * with a Collision2D or a Collider2D.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's state is global: every test starts on a fresh scene, and the tests of this one class run in turn.
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every one; Reset also reloads
    /// the input actions, so a Move or Jump value set by one test cannot carry into the next.
    /// </summary>
    public JobTests() => Engine.Reset();

    /// <summary>
    /// Gives null for a name the actions asset does not define.
    /// </summary>
    static InputAction Action(string name) => InputSystem.actions.FindAction(name);
    static void Contact(GameObject receiver, string message, GameObject other) => receiver.SendMessage(message, new Collision2D(other));
    /// <summary>
    /// Trigger messages take the other object's Collider2D, so one is added when missing; handing
    /// it to the receiver's Enter, Stay or Exit method is all a trigger contact amounts to here.
    /// </summary>
    static void Enter(Component receiver, GameObject other, string message = "OnTriggerEnter2D") =>
        receiver.gameObject.SendMessage(message, other.GetComponent<Collider2D>() ?? other.AddComponent<Collider2D>());

    /// <summary>
    /// Set only by Rat; the tests that never call Rat don't use Animator or Velocity.
    /// </summary>
    GameObject rat;
    Animator Animator => rat.GetComponent<Animator>();
    Vector2 Velocity => rat.GetComponent<Rigidbody2D>().linearVelocity;

    void Rat(string standingOn = "ground")
    {
        // Tagged so Camera.main finds it; at the default orthographicSize of 5 the 1080-pixel
        // height spans 10 units, so 108 pixels make a unit.
        new GameObject { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        rat = new GameObject { tag = "Player" };
        rat.AddComponent<Rigidbody2D>();
        rat.AddComponent<Animator>();
        rat.AddComponent<SpriteRenderer>();
        rat.AddComponent<AudioSource>();
        var movement = rat.AddComponent<RottaMovement>();
        (movement.Jump, movement.Squeek) = (new AudioClip { name = "Jump" }, new AudioClip { name = "Squeek" });
        // The pivot is parented while both sit at the origin, so it stays on the rat and moves
        // with it.
        rat.AddComponent<Squeak>().pivot = new GameObject();
        rat.GetComponent<Squeak>().pivot.transform.parent = rat.transform;
        // The Step runs each script's Start before the first contact, so the rat begins every test
        // already touching an object with the given tag.
        Engine.Step();
        Contact(rat, "OnCollisionStay2D", new GameObject { tag = standingOn });
    }

    [Fact]
    public void RatRunsOnTheGroundFacingItsWayAndStopsWithoutInput()
    {
        Rat();
        // Each row is one step: full input gives 20 units a second and half gives 10; the sprite
        // flips for leftward input and keeps its facing at zero input, where Run also turns off.
        foreach (var (input, velocity, flipX) in new[] { (1f, 20f, false), (-1f, -20f, true), (0.5f, 10f, true), (0f, 0f, true) })
        {
            Action("Move").value = input;
            Engine.Step();
            Assert.Equal((velocity, flipX, input != 0), (Velocity.x, rat.GetComponent<SpriteRenderer>().flipX, Animator.GetBool("Run")));
        }
    }

    [Fact]
    public void AirControlAddsUpIsClampedAndKeepsTheSpeedOffALedge()
    {
        Rat();
        var ground = new GameObject { tag = "ground" };
        // After this exit the rat no longer counts as touching ground, so the steps below use air
        // control.
        Contact(rat, "OnCollisionExit2D", ground);
        Action("Move").value = 1f;
        Engine.Step();
        Engine.Step();
        // In the air each step of full input adds 0.8, so two steps give 1.6; 50 more would reach
        // 41.6, but the speed is held at 20.
        Assert.Equal(1.6f, Velocity.x, 3);
        Assert.False(Animator.GetBool("TouchingGround"));
        Engine.Run(1);
        Assert.Equal(20, Velocity.x, 3);

        // One step on the ground sets the speed back to 20; after leaving again, one step of
        // opposite input takes only 0.8 off, so running off a ledge keeps 19.2.
        Contact(rat, "OnCollisionStay2D", ground);
        Engine.Step();
        Contact(rat, "OnCollisionExit2D", ground);
        Action("Move").value = -1f;
        Engine.Step();
        Assert.Equal(19.2f, Velocity.x, 3);
    }

    [Fact]
    public void JumpPushesUpOncePerCooldownWithItsSound()
    {
        Rat();
        // Jump stays held for the rest of the test.
        Action("Jump").value = 1f;
        Engine.Step();
        // Nothing pulls the rat down, so the 30 a jump adds stays in Velocity.y.
        Assert.Equal((true, false, 30f), (Animator.GetBool("Jump"), Animator.GetBool("JumpOnBubble"), Velocity.y));
        // Still 30 after 0.9 s more, so a held jump does not repeat that soon; 0.2 s later a
        // second jump has added another 30, and each jump played the Jump clip.
        Engine.Run(0.9f);
        Assert.Equal(30, Velocity.y);
        Engine.Run(0.2f);
        Assert.Equal(60, Velocity.y);
        Assert.Equal(new[] { "Jump", "Jump" }, rat.GetComponent<AudioSource>().playedOneShots.ConvertAll(c => c.name));
    }

    [Fact]
    public void JumpFromABubbleUsesTheBubbleJumpUntilTheRatLeavesIt()
    {
        // Standing on a Bubble-tagged object sets JumpOnBubble and TouchingBubble instead of Jump,
        // and the push is 35.
        Rat("Bubble");
        Action("Jump").value = 1f;
        Engine.Step();
        Assert.Equal((false, true, true, 35f), (Animator.GetBool("Jump"), Animator.GetBool("JumpOnBubble"), Animator.GetBool("TouchingBubble"), Velocity.y));
        // After moving from the bubble to the ground, the held jump repeats as a normal one once
        // the wait is over: 35 + 30 = 65.
        Contact(rat, "OnCollisionExit2D", new GameObject { tag = "Bubble" });
        Contact(rat, "OnCollisionStay2D", new GameObject { tag = "ground" });
        Engine.Run(1.1f);
        Assert.Equal((true, 65f), (Animator.GetBool("Jump"), Velocity.y));
    }

    [Fact]
    public void TapSqueaksAndSpawnsABubbleTowardTheTapOncePerCooldown()
    {
        Rat();
        // Moving the rat moves its pivot child with it.
        rat.transform.position = new Vector3(2, 1, 0);
        var prefab = new GameObject { tag = "Bubble" };
        prefab.AddComponent<bubble>();
        // Prefab takes the bubble out of the scene, so FindGameObjectWithTag can only find spawned
        // copies.
        rat.GetComponent<Squeak>().bubble = Engine.Prefab(prefab);
        var tap = Action("ScreenTap");
        tap.started += rat.GetComponent<RottaMovement>().OnScreenTap;
        var pixel = new Vector2(960 + 5 * 108, 540 + 5 * 108); // the world point (5, 5): 108 pixels a unit

        // This tap, one step into the test, spawns no bubble; the one 5 s later does.
        tap.Start(pixel);
        Assert.Null(GameObject.FindGameObjectWithTag("Bubble"));
        Engine.Run(5);
        tap.Start(pixel);
        var spawned = GameObject.FindGameObjectWithTag("Bubble");
        // The rat at (2, 1) and the tap at (5, 5) differ by (3, 4), of length 5, so the direction
        // is (0.6, 0.8), and (8, 9) is (2, 1) plus 10 times that direction.
        Assert.Equal((8f, 9f), (MathF.Round(spawned.transform.position.x, 3), MathF.Round(spawned.transform.position.y, 3)));
        Assert.Equal(0.8f, spawned.GetComponent<bubble>().forceDirection.y, 3);

        // The extra Step carries out the Destroy, so the copy is gone before the third tap; that
        // tap, right after the second, spawns nothing, yet all three taps played the Squeek clip.
        UnityEngine.Object.Destroy(spawned);
        Engine.Step();
        tap.Start(pixel);
        Assert.Null(GameObject.FindGameObjectWithTag("Bubble"));
        Assert.Equal(3, rat.GetComponent<AudioSource>().playedOneShots.FindAll(c => c.name == "Squeek").Count);
    }

    /// <summary>
    /// effector: false leaves out the PlatformEffector2D, to reach the warning case.
    /// </summary>
    static bubble Bubble(bubble.bubbleType type, bool effector = true)
    {
        var gameObject = new GameObject();
        gameObject.AddComponent<Collider2D>();
        gameObject.AddComponent<SpringJoint2D>();
        if (effector) gameObject.AddComponent<PlatformEffector2D>();
        var script = gameObject.AddComponent<bubble>();
        script.type = type;
        return script;
    }

    [Fact]
    public void BubblesSetTheirSpringAndEffectorOrWarn()
    {
        var speech = Bubble(bubble.bubbleType.speech);
        // Console output is captured only around the two bubbles without an effector and the Step
        // that runs their Start, and restored before asserting.
        var (stdout, console) = (Console.Out, new StringWriter());
        Console.SetOut(console);
        Bubble(bubble.bubbleType.speech, effector: false);
        Bubble(bubble.bubbleType.thought, effector: false);
        Engine.Step();
        Console.SetOut(stdout);
        Assert.False(speech.GetComponent<PlatformEffector2D>().enabled);
        // The speech bubble with an effector turns it off and sets its spring frequency to 5; of
        // the two without one, only the thought bubble warns, and Debug.LogWarning prints its
        // Warning prefix.
        Assert.Equal(5, speech.GetComponent<SpringJoint2D>().frequency);
        Assert.Equal("Warning: thought bubble requires platform effector to function properly", console.ToString().Trim());
    }

    [Fact]
    public void SqueakBubblesLastSixtySecondsOrTwoAfterATouch()
    {
        bubble passive = Bubble(bubble.bubbleType.squeak), touched = Bubble(bubble.bubbleType.squeak);
        Engine.Run(1);
        // The touch comes at 1 s: the touched bubble is alive 1.9 s later and gone 2.1 s later,
        // while the other is alive at 59.9 s and gone at 60.1 s.
        Contact(touched.gameObject, "OnCollisionEnter2D", new GameObject());
        Engine.Run(1.9f);
        Assert.True(touched);
        Engine.Run(0.2f);
        Assert.False(touched);
        Engine.Run(56.8f);
        Assert.True(passive);
        Engine.Run(0.2f);
        // A destroyed object compares equal to null, so this checks that it was destroyed.
        Assert.True(passive == null);
    }

    [Fact]
    public void ChildTriggerPushesWhatEntersWithARigidbody()
    {
        var child = new GameObject().AddComponent<childTrigger>();
        child.parentScript = Bubble(bubble.bubbleType.squeak);
        // A 3-4-5 direction, of length 1.
        child.parentScript.forceDirection = new Vector3(0.6f, 0.8f, 0);
        var body = new GameObject().AddComponent<Rigidbody2D>();
        Enter(child, body.gameObject);
        Enter(child, new GameObject());
        // No Step has run, so the (6, 8) arrived at once, 10 times forceDirection; the object with
        // no Rigidbody2D got no push and threw nothing.
        Assert.Equal((6f, 8f), (MathF.Round(body.linearVelocity.x, 3), MathF.Round(body.linearVelocity.y, 3)));
    }

    [Fact]
    public void CameraFollowsOnlyOutsideItsBox()
    {
        Rat();
        var camera = Camera.main.gameObject.AddComponent<CameraMover>();
        camera.cameraSpeed = 10;
        // Each row starts from a centred camera and runs one step: past the box edge the camera
        // moves cameraSpeed × 0.02 = 0.2 on that axis, and the rat at (24, -21) is inside the box
        // on both axes.
        foreach (var (x, y, movedX, movedY) in new[] { (26, 0, 0.2f, 0f), (-26, 0, -0.2f, 0f), (0, 26, 0f, 0.2f), (0, -23, 0f, -0.2f), (24, -21, 0f, 0f) })
        {
            camera.transform.position = new Vector3(0, 0, -10);
            rat.transform.position = new Vector3(x, y, 0);
            Engine.Step();
            Assert.Equal((movedX, movedY), (MathF.Round(camera.transform.position.x, 3), MathF.Round(camera.transform.position.y, 3)));
        }
    }

    [Fact]
    public void ParallaxLayerMovesWithTheCameraByItsEffect()
    {
        var layer = new GameObject();
        layer.transform.position = new Vector3(3, 4, 5);
        layer.AddComponent<SpriteRenderer>();
        var parallax = layer.AddComponent<ParallaxController>();
        (parallax.cam, parallax.parallaxEffect) = (new GameObject(), 0.5f);
        // The first Step runs Start with the camera at the origin; moving the camera 10 then moves
        // the layer by 10 × 0.5, so x goes from 3 to 8 while y and z stay.
        Engine.Step();
        parallax.cam.transform.position = new Vector3(10, 0, 0);
        Engine.Step();
        Assert.Equal((8f, 4f, 5f), (layer.transform.position.x, layer.transform.position.y, layer.transform.position.z));
    }

    [Fact]
    public void WavesSweepInTwoSecondsAndTurnEachOnItsOwn()
    {
        var waves = new[] { new GameObject(), new GameObject() };
        waves[0].transform.position = new Vector3(7, 3, 0);
        foreach (var wave in waves) wave.AddComponent<WaveController>();
        // Sampled each second, x reads 0, 1, 0, -1 for both waves, even the one that began at x 7,
        // so x is set outright and not offset from the start; y keeps its 3.
        foreach (var x in new[] { 0f, 1f, 0f, -1f })
        {
            Engine.Run(1);
            foreach (var wave in waves) Assert.Equal(x, wave.transform.position.x, 0.05f);
        }
        Assert.Equal(3, waves[0].transform.position.y);
    }

    [Fact]
    public void NpcWaitsMovesTowardPointAAndTurnsAtEachEnd()
    {
        var npc = new GameObject();
        npc.transform.position = new Vector3(5, 2, 0);
        var move = npc.AddComponent<NPCMove>();
        (move.speed, move.idleTime, move.pointA, move.pointB) = (0.1f, 1, new Vector2(0, 0), new Vector2(10, 0));
        // The NPC waits 1 s at x 5, then heads for pointA first; the expected values stop 0.1
        // short of each point, and 1.4 s after reaching 9.9 it has come back 2.2.
        foreach (var (seconds, x) in new[] { (1f, 5f), (1.1f, 0.1f), (0.9f, 0.1f), (2.1f, 9.9f), (1.4f, 7.7f) })
        {
            Engine.Run(seconds);
            Assert.Equal(x, npc.transform.position.x, 0.02f);
        }
        Assert.Equal(2, npc.transform.position.y);
    }

    [Fact]
    public void FanPushesWhatIsInsideWhileEnabled()
    {
        var fan = new GameObject().AddComponent<Fan>();
        (fan.enabled, fan.forceDirection) = (true, new Vector2(0, 1));
        var body = new GameObject().AddComponent<Rigidbody2D>();
        Enter(fan, body.gameObject);
        Enter(fan, new GameObject());
        // One second of pushing gives 2 along (0, 1); the fan then goes off and the velocity holds
        // at 2. The second toggle turns it on again, but the body has left, so the last second
        // adds nothing.
        foreach (var leave in new[] { false, true })
        {
            Engine.Run(1);
            Assert.Equal(2, body.linearVelocity.y, 3);
            fan.ToggleFan();
            if (leave) Enter(fan, body.gameObject, "OnTriggerExit2D");
        }
        Engine.Run(1);
        Assert.Equal(2, body.linearVelocity.y, 3);
    }

    [Fact]
    public void PressurePadsWorkTheirTargetWhilePressedByPlayerOrPresser()
    {
        var pads = new PressurePad[3];
        for (int mode = 0; mode < 3; mode++)
        {
            // Pad 0 turns a ramp, pad 1 shows a fan, and pad 2, with neither flag, works a door;
            // each target is a fresh object.
            pads[mode] = new GameObject().AddComponent<PressurePad>();
            pads[mode].gameObject.AddComponent<Animator>();
            (pads[mode].IsThatOneFuckingGreenRampInTheFirstLevel, pads[mode].TurnFanOn, pads[mode].target, pads[mode].color) = (mode == 0, mode == 1, new GameObject(), 2);
        }
        var (ramp, fan, door) = (pads[0].target, pads[1].target, pads[2].target);
        fan.SetActive(false);
        Engine.Step();
        // After Start only the door pad has Color 2 on its Animator; the fan pad's stays 0.
        Assert.Equal((2, 0), (pads[2].GetComponent<Animator>().GetInteger("Color"), pads[1].GetComponent<Animator>().GetInteger("Color")));
        // Untagged objects press nothing.
        foreach (var pad in pads) Enter(pad, new GameObject());
        Assert.Equal((false, true), (fan.activeSelf, door.activeSelf));

        // A ButtonPresser presses a pad just as a Player does: the ramp's right axis turns to
        // point up, the fan shows and the door hides.
        foreach (var (pad, tag) in new[] { (pads[0], "ButtonPresser"), (pads[1], "Player"), (pads[2], "Player") }) Enter(pad, new GameObject { tag = tag });
        Assert.Equal((1f, true, false), (MathF.Round((ramp.transform.rotation * Vector3.right).y, 3), fan.activeSelf, door.activeSelf));
        Assert.True(pads[0].isActivated && pads[2].GetComponent<Animator>().GetBool("Press"));

        // Each exit is followed by only 0.9 s, and the re-entry between keeps the pads pressed;
        // 0.2 s after the last wait, 1.1 s after the last exit, all three let go.
        foreach (var message in new[] { "OnTriggerExit2D", "OnTriggerEnter2D", "OnTriggerExit2D" })
        {
            foreach (var pad in pads) Enter(pad, new GameObject { tag = "Player" }, message);
            Engine.Run(0.9f);
            Assert.True(fan.activeSelf);
        }
        Engine.Run(0.2f);
        Assert.Equal((1f, false, true), (MathF.Round((ramp.transform.rotation * Vector3.right).x, 3), fan.activeSelf, door.activeSelf));
        Assert.False(pads[0].isActivated || pads[2].GetComponent<Animator>().GetBool("Press"));
    }

    [Fact]
    public void EInsideTheTriggerInteractsAndNotAfterLeaving()
    {
        var interactable = new GameObject().AddComponent<Interactable>();
        int calls = 0;
        interactable.onInteractEvent.AddListener(() => calls++);
        var player = new GameObject { tag = "Player" };
        foreach (var message in new[] { "OnTriggerStay2D", "OnTriggerExit2D" })
        {
            // E counts while the player stays in the trigger; after OnTriggerExit2D the same press
            // gives no call, so calls stays 1.
            Enter(interactable, player, message);
            Engine.Press(KeyCode.E);
            // Press makes GetKeyDown true for the first of these Steps only.
            Engine.Step();
            Engine.Step();
            Assert.Equal(1, calls);
        }
    }

    [Fact]
    public void LevelEndLoadsItsScene()
    {
        var end = new GameObject().AddComponent<LevelEndScript>();
        end.loadSceneId = 3;
        // An untagged object is enough to end the level; loading the scene clears every object,
        // the level end's own with it.
        Enter(end, new GameObject());
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.True(end == null);
    }

    [Fact]
    public void MusicButtonTogglesAndItsLabelFollows()
    {
        var talent = new GameObject().AddComponent<AudioTalent>();
        talent.buttonText = new GameObject().AddComponent<TMP_Text>();
        // With no AudioSource the toggle leaves the label unset and throws nothing.
        talent.ToggleMusic();
        Assert.Null(talent.buttonText.text);
        talent.audioSource = talent.gameObject.AddComponent<AudioSource>();
        talent.ToggleMusic();
        // Each toggle flips playback, and the label names the next action.
        Assert.Equal(("Stop", true), (talent.buttonText.text, talent.audioSource.isPlaying));
        talent.ToggleMusic();
        Assert.Equal(("Play", false), (talent.buttonText.text, talent.audioSource.isPlaying));
    }
}
