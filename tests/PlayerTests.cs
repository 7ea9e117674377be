/*
 * These tests cover the player's own mechanics: the laser beam, the rigidbody controller,
 * crouching and sliding, mouse look, pushing and the compass. The laser sizes its beam between
 * floor and ceiling and respawns whoever touches it. The rigidbody controller is tested for moving
 * and jumping, and the first-person controller for crouching and sliding. Slab() builds flat
 * 20×1×20 colliders for floors and ceilings, and Crouching() builds a CharacterController rig with
 * a camera target and a model whose heights and scales the crouch changes. Each test places
 * objects, sets inputs through Input or StarterAssetsInputs, advances time, then checks
 * transforms, velocities and controller settings.
 */
using StarterAssets;
using UnityEngine;
using Xunit;

/// <summary>Lasers, movement, crouch and slide, mouse look, pushing and the compass (jobs 19 to 24).</summary>
public class PlayerTests : GameTest
{
    /// <summary>
    /// A slab at y = -0.5 has its top at 0, and one at 5.5 has its bottom at 5.
    /// </summary>
    private static GameObject Slab(string name, float y) =>
        Engine.Build(name, new Vector3(0f, y, 0f), go => Box(go, new Vector3(20f, 1f, 20f)));

    [Fact]
    public void TheLaserSpansFloorToCeilingAndRespawnsThePlayer()
    {
        Slab("Floor", -0.5f);
        Slab("Ceiling", 5.5f);
        GameObject beam = null;
        Engine.Build("Laser", new Vector3(0f, 2f, 0f), go =>
        {
            beam = Engine.Build("Beam", Vector3.zero, child =>
            {
                child.transform.SetParent(go.transform, false);
                child.AddComponent<CapsuleCollider>();
                child.AddComponent<LaserHazard>();
            });
            Add<LaserBeam>(go, "beamVisualChild", beam.transform);
        });
        GameObject player = Player(new Vector3(5f, 1f, 0f), go => go.AddComponent<PlayerRespawn>());
        Engine.Step();
        // Floor top 0 and ceiling bottom 5 give a span of 5 around a laser at y = 2. The beam's
        // centre therefore sits 0.5 above its parent, at world 2.5, and its Y scale is 2.5, half
        // the span, since a capsule is 2 units tall.
        Assert.Equal(new Vector3(0f, 0.5f, 0f), beam.transform.localPosition);
        Assert.Equal(new Vector3(0.2f, 2.5f, 0.2f), beam.transform.localScale);

        // Moving into the beam sends the player back to where it started, (5, 1, 0).
        player.transform.position = new Vector3(0f, 1f, 0f);
        Engine.Step();
        Assert.Equal(new Vector3(5f, 1f, 0f), player.transform.position);
    }

    private static GameObject RigidbodyPlayer(Vector3 position) => Engine.Build("Player", position, go =>
    {
        go.layer = LayerMask.NameToLayer("Player");
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<PlayerRespawn>();
        // Only layer 0 counts as ground, and that is the layer the Slab objects use.
        Add<PlayerController>(go, "groundMask", (LayerMask)1);
    });

    [Fact]
    public void ALaserTaggedColliderRespawnsTheRigidbodyPlayer()
    {
        Engine.Build("Laser", new Vector3(0f, 1f, 3f), go => { go.tag = "Laser"; go.AddComponent<BoxCollider>(); });
        GameObject player = RigidbodyPlayer(new Vector3(0f, 1f, 0f));
        Engine.Step();

        // Touching the Laser-tagged box returns the player to its start.
        player.transform.position = new Vector3(0f, 1f, 2.5f);
        Engine.Step();
        Assert.Equal(new Vector3(0f, 1f, 0f), player.transform.position);
    }

    [Fact]
    public void TheRigidbodyPlayerMovesAndJumpsWhenGrounded()
    {
        Slab("Floor", -0.5f);
        GameObject player = RigidbodyPlayer(new Vector3(0f, 1f, 0f));
        Rigidbody body = player.GetComponent<Rigidbody>();

        // Full forward input for 1 s moves the player about 5 units, and a grounded jump sets
        // vertical velocity to exactly 5.
        Input.SetAxis("Vertical", 1f);
        Engine.Run(1f);
        Assert.InRange(player.transform.position.z, 4.7f, 5.1f);

        Press(KeyCode.Space);
        Assert.Equal(5f, body.linearVelocity.y);
    }

    [Fact]
    public void TheRigidbodyPlayerCannotJumpInTheAir()
    {
        // At y = 10 with no floor the player is in the air, so Space must not add upward velocity.
        GameObject player = RigidbodyPlayer(new Vector3(0f, 10f, 0f));
        Engine.Step();
        Press(KeyCode.Space);
        Assert.Equal(0f, player.GetComponent<Rigidbody>().linearVelocity.y);
    }

    private StarterAssetsInputs input;
    private FirstPersonController mover;
    private CharacterController controller;
    private GameObject cameraTarget, model;

    /// <summary>
    /// The rig's controller centre is at 1, with the camera target at 1.6 and a separate model
    /// transform that the crouch scales.
    /// </summary>
    private GameObject Crouching()
    {
        Slab("Floor", -0.5f);
        return Player(Vector3.zero, go =>
        {
            controller = go.GetComponent<CharacterController>();
            controller.center = new Vector3(0f, 1f, 0f);
            input = go.AddComponent<StarterAssetsInputs>();
            cameraTarget = Engine.Build("Camera Target", new Vector3(0f, 1.6f, 0f));
            cameraTarget.transform.SetParent(go.transform);
            model = Engine.Build("Model", Vector3.zero);
            mover = Add<FirstPersonController>(go, "CinemachineCameraTarget", cameraTarget);
            Add<CrouchAndSlide>(go, "playerModel", model.transform);
        });
    }

    [Fact]
    public void CrouchingLowersThePlayerAndStaysUnderACeiling()
    {
        Crouching();
        Engine.Step();
        input.crouch = true;
        Engine.Run(1f);
        // Crouched, the height is 0.9 with the centre at 0.45, half of it, the walk speed is 2,
        // the model's Y scale is 0.45 and the camera target sits near 1.0.
        Assert.Equal(0.9f, controller.height);
        Assert.Equal(new Vector3(0f, 0.45f, 0f), controller.center);
        Assert.Equal(2f, mover.MoveSpeed);
        Assert.Equal(0.45f, model.transform.localScale.y);
        Assert.InRange(cameraTarget.transform.localPosition.y, 0.99f, 1.01f);

        // A ceiling whose bottom is at 1.2 leaves no room to stand, so releasing crouch keeps
        // height 0.9 until it is destroyed; then height 2, speed 4 and model scale 1 return.
        GameObject ceiling = Engine.Build("Ceiling", new Vector3(0f, 1.7f, 0f), go => Box(go, new Vector3(4f, 1f, 4f)));
        input.crouch = false;
        Engine.Run(0.5f);
        Assert.Equal(0.9f, controller.height);

        Object.Destroy(ceiling);
        Engine.Step();
        Assert.Equal(2f, controller.height);
        Assert.Equal(4f, mover.MoveSpeed);
        Assert.Equal(1f, model.transform.localScale.y);
    }

    [Fact]
    public void ASprintSlidesOnceAndThenCoolsDown()
    {
        GameObject player = Crouching();
        // The player sprints forward for 0.2 s first, so that crouching starts a slide.
        input.move = new Vector2(0f, 1f);
        input.sprint = true;
        Engine.Run(0.2f);

        input.crouch = true;
        Engine.Step();
        // The slide raises SprintSpeed to 12 at once; 1.1 s later the slide is over, the crouch
        // height holds and the speed has dropped to the crouched 2.
        Assert.Equal(12f, mover.SprintSpeed);
        Engine.Run(1.1f);
        Assert.Equal(0.9f, controller.height);
        Assert.Equal(2f, mover.SprintSpeed);

        // Releasing crouch restores a sprint speed of 6, and crouching again straight away gives
        // 2, so the second crouch does not slide.
        input.crouch = false;
        Engine.Step();
        Assert.Equal(6f, mover.SprintSpeed);
        player.transform.position = new Vector3(0f, 0f, player.transform.position.z);
        Engine.Step();
        input.crouch = true;
        Engine.Step();
        Assert.Equal(2f, mover.SprintSpeed);
    }

    [Fact]
    public void MouseLookTurnsTheBodyAndClampsThePitch()
    {
        GameObject body = Engine.Build("Body", Vector3.zero);
        GameObject head = Engine.Build("Head", Vector3.zero, go =>
        {
            go.transform.SetParent(body.transform);
            Add<MouseLook>(go, "playerBody", body.transform);
        });
        Engine.Run(0.1f);

        // Mouse X of 0.6 for 0.5 s turns the body to a yaw of 30 degrees. The large Mouse Y drives
        // the head's pitch to its limit, which reads back as 270, that is -90.
        Input.SetAxis("Mouse X", 0.6f);
        Input.SetAxis("Mouse Y", 60f);
        Engine.Run(0.5f);
        Assert.Equal(30f, body.transform.eulerAngles.y, 1);
        Assert.Equal(270f, head.transform.localEulerAngles.x, 3);
    }

    [Fact]
    public void ThePlayerPushesOnlyBodiesOnThePushLayers()
    {
        // The crate is on layer 0, which is in pushLayers, and the anvil on layer 9 is not, so
        // only the crate gains forward velocity.
        GameObject crate = Engine.Build("Crate", new Vector3(-0.5f, 1f, 1.5f), go => { go.AddComponent<Rigidbody>(); go.AddComponent<BoxCollider>(); });
        GameObject anvil = Engine.Build("Anvil", new Vector3(0.5f, 1f, 1.5f), go => { go.layer = 9; go.AddComponent<Rigidbody>(); go.AddComponent<BoxCollider>(); });
        Player(new Vector3(0f, 1f, 0f), go =>
        {
            go.AddComponent<StarterAssetsInputs>().move = new Vector2(0f, 1f);
            go.AddComponent<FirstPersonController>();
            Add<BasicRigidBodyPush>(go, "canPush", true, "pushLayers", (LayerMask)1);
        });

        Engine.Run(0.3f);
        Assert.True(crate.GetComponent<Rigidbody>().linearVelocity.z > 0f);
        Assert.Equal(0f, anvil.GetComponent<Rigidbody>().linearVelocity.z);
    }

    [Fact]
    public void TheCompassFollowsThePlayersYaw()
    {
        GameObject player = Engine.Build("Player", Vector3.zero);
        GameObject dial = Engine.Build("Dial", Vector3.zero, go => Add<CompassLogic>(go, "_playerTransform", player.transform));
        // A yaw of 30 gives a dial z angle of 120, which is 30 + 90.
        player.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        Engine.Step();
        Assert.Equal(120f, dial.transform.localEulerAngles.z, 3);
    }
}
