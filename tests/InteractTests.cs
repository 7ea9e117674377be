/*
 * These tests press E at interactables, toggles and trigger switches, or call Interact on them
 * directly. Each test builds a small scene with Engine.Build and configures components with Add,
 * passing field names alternating with their values. It then checks whether targets are active,
 * how often events fire, which animator parameters are set and which layers objects are on. In the
 * E-press test the interactor is a Player-tagged rigidbody player whose interactable mask must
 * match the switch's layer. The other two tests call Interact themselves, so they need no player.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Pressing E at interactables, toggles and trigger switches (jobs 13 to 15).</summary>
public class InteractTests : GameTest
{
    /// <summary>
    /// Layer index shared by the switch objects and the player's interactable mask; the mask is
    /// built as 1 &lt;&lt; 9, so both must use the same number.
    /// </summary>
    private const int InteractableLayer = 9;

    private static GameObject RigidbodyPlayer(Vector3 position, params object[] fields) => Engine.Build("Player", position, go =>
    {
        go.tag = "Player";
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        Add<PlayerController>(go, fields);
    });

    /// <summary>
    /// Wraps a callback in a UnityEvent so a test can count how many times the toggle raises it.
    /// </summary>
    private static UnityEvent Counter(System.Action count)
    {
        var e = new UnityEvent();
        e.AddListener(() => count());
        return e;
    }

    [Fact]
    public void PressingEUsesTheToggleWithinReach()
    {
        int uses = 0, firstUses = 0;
        GameObject lamp = Engine.Build("Lamp", Vector3.zero);
        GameObject toggle = Engine.Build("Switch", new Vector3(0f, 1f, 2f), go =>
        {
            go.layer = InteractableLayer;
            go.AddComponent<BoxCollider>();
            Add<ToggleObject>(go, "targets", new[] { lamp }, "onInteract", Counter(() => uses++), "onFirstInteract", Counter(() => firstUses++));
        });
        Engine.Build("Camera", new Vector3(0f, 1f, 0f), go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); });
        // The player stands where the camera is, and the switch is 2 units ahead of them, which
        // puts it within reach for the first two presses.
        RigidbodyPlayer(new Vector3(0f, 1f, 0f), "interactableLayer", (LayerMask)(1 << InteractableLayer));
        Engine.Step();

        // The lamp starts active, so the first press turns it off and the second turns it back on;
        // onInteract counts both presses, onFirstInteract only the first.
        Press(KeyCode.E);
        Assert.False(lamp.activeSelf);
        Press(KeyCode.E);
        Assert.True(lamp.activeSelf);
        Assert.Equal(2, uses);
        Assert.Equal(1, firstUses);

        // Moving the switch 5 units away puts it out of reach, so a third press must leave both
        // the lamp and the counter unchanged.
        toggle.transform.position = new Vector3(0f, 1f, 5f);
        Press(KeyCode.E);
        Assert.True(lamp.activeSelf);
        Assert.Equal(2, uses);
    }

    [Fact]
    public void AToggleFlipsItsTargetsAndRevertsAfterTheDelay()
    {
        // One target starts active and one inactive, so a single Interact shows that each is
        // flipped rather than all forced into one state.
        GameObject on = Engine.Build("On", Vector3.zero), off = Engine.Build("Off", Vector3.zero);
        off.SetActive(false);
        ToggleObject toggle = null;
        Engine.Build("Switch", Vector3.zero, go => toggle = Add<ToggleObject>(go, "anim", go.AddComponent<Animator>(),
            "targets", new[] { on, off }, "autoRevert", true, "revertDelay", 2f));
        Animator anim = toggle.GetComponent<Animator>();

        toggle.Interact();
        Assert.False(on.activeSelf);
        Assert.True(off.activeSelf);
        Assert.False(anim.GetBool("is_closed"));
        Assert.True(anim.GetBool("doToggle"));

        // 2.1 s is longer than the 2 s revertDelay, so by then the auto-revert has restored both
        // targets and set is_closed back to true.
        Engine.Run(2.1f);
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);
        Assert.True(anim.GetBool("is_closed"));
    }

    [Fact]
    public void ATriggerSwitchTurnsLasersAndSwapsPhasableLayers()
    {
        int phasable = LayerMask.NameToLayer("Phasable"), unphasable = LayerMask.NameToLayer("Unphasable");
        GameObject laser = Engine.Build("Laser", Vector3.zero, go => go.tag = "Laser");
        GameObject wall = Engine.Build("Wall", Vector3.zero, go => go.layer = phasable);
        // The child is also on Phasable, which checks that the layer swap reaches children and not
        // just the listed target.
        GameObject part = Engine.Build("Wall Part", Vector3.zero, go => { go.layer = phasable; go.transform.SetParent(wall.transform); });
        TriggerSwitchInteractable lever = null;
        Engine.Build("Lever", Vector3.zero, go => lever = Add<TriggerSwitchInteractable>(go, "targets", new[] { laser, wall }));

        // One call deactivates the Laser-tagged target and moves the wall hierarchy from Phasable
        // to Unphasable; a second call reverses both.
        lever.Interact();
        Assert.False(laser.activeSelf);
        Assert.Equal(unphasable, wall.layer);
        Assert.Equal(unphasable, part.layer);

        lever.Interact();
        Assert.True(laser.activeSelf);
        Assert.Equal(phasable, wall.layer);
        Assert.Equal(phasable, part.layer);
    }
}
