/*
 * These tests cover the keypad and the door it unlocks. Keypad() builds a door with an Animator
 * and a 2×2×2 trigger box, a camera behind the keypad, and a KeypadManager whose code is 729. It
 * steps once so the display starts on the empty prompt. Tests feed digits through AddNumber, call
 * Clear or Enter, and advance time with Engine.Run to watch timed display changes. They also check
 * the door Animator's IsOpen flag and whether the door and keypad components stay enabled.
 */
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The keypad and the door it unlocks (jobs 11, 12).</summary>
public class KeypadTests : GameTest
{
    /// <summary>
    /// These are set by Keypad() while it builds the scene, so each test must call Keypad() before
    /// using them.
    /// </summary>
    private DoorController door;
    private TextMeshPro display;
    private Camera view;

    private KeypadManager Keypad()
    {
        Engine.Build("Door", new Vector3(0f, 0f, 5f), go =>
        {
            go.AddComponent<Animator>();
            Box(go, new Vector3(2f, 2f, 2f), true);
            door = Add<DoorController>(go);
        });
        // The camera sits at z = -5 facing +z, so the keypad at the origin is in its view; the
        // blink test later turns it 180 degrees to look away.
        view = Engine.Build("Camera", new Vector3(0f, 0f, -5f), go => go.AddComponent<Camera>()).GetComponent<Camera>();
        KeypadManager keypad = null;
        Engine.Build("Keypad", Vector3.zero, go => keypad = Add<KeypadManager>(go, "correctCode", "729", "lengthOfCorrectCode", 3,
            "displayText", display = go.AddComponent<TextMeshPro>(), "escapeDoor", door, "playerCamera", view));
        Engine.Step();
        return keypad;
    }

    private static void Type(KeypadManager keypad, params string[] digits)
    {
        foreach (string digit in digits) keypad.AddNumber(digit);
    }

    [Fact]
    public void TheRightCodeUnlocksTheDoorAndLocksTheKeypad()
    {
        KeypadManager keypad = Keypad();
        Assert.Equal("_ _ _", display.text);

        Type(keypad, "7", "2");
        Assert.Equal("72_", display.text);
        keypad.Clear();
        Assert.Equal("_ _ _", display.text);
        // The fourth digit goes past the code length of 3 and is dropped, leaving 729 on the
        // display.
        Type(keypad, "7", "2", "9", "1");
        Assert.Equal("729", display.text);

        // A correct code opens the door at once and disables both the door controller and its
        // collider.
        keypad.Enter();
        Assert.True(door.GetComponent<Animator>().GetBool("IsOpen"));
        Assert.False(door.enabled);
        Assert.False(door.GetComponent<Collider>().enabled);

        // After 2.5 s the display reads CORRECT in green and the keypad is disabled, so further
        // digits and Enter leave the text unchanged.
        Engine.Run(2.5f);
        Assert.Equal("CORRECT", display.text);
        Assert.Equal(Color.green, display.color);
        Assert.False(keypad.enabled);
        keypad.AddNumber("1");
        keypad.Enter();
        Assert.Equal("CORRECT", display.text);
    }

    [Fact]
    public void AWrongCodeFlashesAndResets()
    {
        KeypadManager keypad = Keypad();
        Type(keypad, "1", "2", "3");
        keypad.Enter();
        Assert.Equal("WRONG", display.text);
        Assert.Equal(Color.red, display.color);

        // A digit typed during the WRONG flash does not survive: after 1.3 s the display is back
        // to the white empty prompt and the door is still shut.
        keypad.AddNumber("7");
        Engine.Run(1.3f);
        Assert.Equal("_ _ _", display.text);
        Assert.Equal(Color.white, display.color);
        Assert.False(door.GetComponent<Animator>().GetBool("IsOpen"));

        // Another 0.55 s later the first underscore is drawn with alpha 00, which is the hidden
        // phase of the cursor blink.
        Engine.Run(0.55f);
        Assert.StartsWith("<color=#FFFFFF00>_</color>", display.text);
    }

    [Fact]
    public void TheCursorBlinksOnlyInTheCamerasView()
    {
        Keypad();
        Engine.Run(0.55f);
        Assert.StartsWith("<color=#FFFFFF00>_</color>", display.text);

        // Turning the camera away takes the keypad out of view, and the plain prompt then stays
        // unchanged for a further second with no blinking.
        view.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Engine.Run(0.2f);
        Assert.Equal("_ _ _", display.text);
        Engine.Run(1f);
        Assert.Equal("_ _ _", display.text);
    }

    [Fact]
    public void TheDoorOpensWhileThePlayerStandsInIt()
    {
        Keypad();
        // This sets canBeOpened directly, so the trigger test does not need to enter the code on
        // the keypad.
        Engine.Set(door, "canBeOpened", true);
        Animator anim = door.GetComponent<Animator>();
        GameObject player = Player(Vector3.zero);

        // z = 5 puts the player inside the door's trigger box; moving back to the origin leaves
        // it, and the door closes on the next step.
        player.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Run(0.1f);
        Assert.True(anim.GetBool("IsOpen"));
        player.transform.position = Vector3.zero;
        Engine.Step();
        Assert.False(anim.GetBool("IsOpen"));
    }

    [Fact]
    public void ALockedDoorStaysShutAndAnUnlockedOneStaysOpen()
    {
        Keypad();
        Animator anim = door.GetComponent<Animator>();
        // The player starts inside the trigger of a door that is still locked, and the door must
        // stay closed.
        GameObject player = Player(new Vector3(0f, 0f, 5f));
        Engine.Run(0.1f);
        Assert.False(anim.GetBool("IsOpen"));

        // After UnlockDoor, IsOpen stays true even once the player has left the trigger.
        door.UnlockDoor();
        player.transform.position = Vector3.zero;
        Engine.Run(0.1f);
        Assert.True(anim.GetBool("IsOpen"));
    }
}
