/*
 * These tests cover pausing with Escape, saving and exiting to the main menu, the ending started
 * by a trigger, the paged tutorial prompt and a scene transition that fades before loading.
 * Pause() and End() build the managers and wire in components taken from the player object, and
 * End() also places the trigger box the player is moved into. The tests read state outside the
 * scene, such as Time.timeScale, Cursor, PlayerPrefs, the active scene and the static
 * PauseManager.isPaused. They check it after Engine.Step or Engine.Run has advanced time. Where
 * the menu or ending is expected to use the music, MenuTests.Music() is built first.
 */
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Pause, save and exit, the ending, the tutorial prompt and scene transitions (jobs 7 to 9, 27, 28).</summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Set by Pause() so tests can check whether the menu is showing.
    /// </summary>
    private GameObject pauseMenu;

    /// <summary>
    /// Takes PlayerRespawn and PlayerInput from the player, and the save test without a respawn
    /// script passes a player that has no PlayerRespawn.
    /// </summary>
    private PauseManager Pause(GameObject player)
    {
        pauseMenu = Engine.Build("Pause Menu", Vector3.zero);
        PauseManager pause = null;
        Engine.Build("Pause System", Vector3.zero, go => pause = Add<PauseManager>(go, "pauseMenuUI", pauseMenu,
            "playerRespawnScript", player.GetComponent<PlayerRespawn>(), "playerInput", player.GetComponent<PlayerInput>()));
        return pause;
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        GameObject player = Player(Vector3.zero, go => go.AddComponent<PlayerInput>());
        Pause(player);
        // The compass dial shows how an object driven by the player's yaw behaves while the game
        // is paused.
        GameObject dial = Engine.Build("Compass", Vector3.zero, go => Add<CompassLogic>(go, "_playerTransform", player.transform));
        Engine.Step();
        Assert.False(pauseMenu.activeSelf);

        Press(KeyCode.Escape);
        Assert.True(PauseManager.isPaused);
        Assert.Equal(0f, Time.timeScale);
        // Pausing disables the player's input actions, unlocks and shows the cursor, and shows the
        // menu.
        Assert.False(player.GetComponent<PlayerInput>().actions.enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.True(pauseMenu.activeSelf);
        player.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        Engine.Step();
        // While paused the dial keeps its yaw-0 angle of 90; after resuming it catches up to 30 +
        // 90 = 120, matching the compass test in PlayerTests.
        Assert.Equal(90f, dial.transform.localEulerAngles.z, 3);

        Press(KeyCode.Escape);
        Assert.False(PauseManager.isPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(player.GetComponent<PlayerInput>().actions.enabled);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(pauseMenu.activeSelf);
        Assert.Equal(120f, dial.transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void SaveAndExitSavesTheCheckpointAndLoadsTheMenu()
    {
        BackgroundMusicManager music = MenuTests.Music();
        // Level is loaded first so that the save records it as SavedScene.
        SceneManager.LoadScene("Level");
        Engine.Step();
        // The respawn checkpoint is the spawn position (2, 0, 5), and the later move to (8, 0, 8)
        // shows that the save stores the checkpoint rather than where the player stands.
        GameObject player = Player(new Vector3(2f, 0f, 5f), go => go.AddComponent<PlayerRespawn>());
        PauseManager pause = Pause(player);
        Engine.Step();
        player.transform.position = new Vector3(8f, 0f, 8f);
        Press(KeyCode.Escape);

        // SaveAndExit is called while paused with timeScale 0; afterwards timeScale is back to 1,
        // and after 2 s source1 is at 0.5 and source2 is silent.
        pause.SaveAndExit();
        Engine.Run(2f);

        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("HasSaveData"));
        Assert.Equal("Level", PlayerPrefs.GetString("SavedScene"));
        Assert.Equal(new Vector3(2f, 0f, 5f), new Vector3(PlayerPrefs.GetFloat("PlayerX"), PlayerPrefs.GetFloat("PlayerY"), PlayerPrefs.GetFloat("PlayerZ")));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.5f, music.source1.volume);
        Assert.Equal(0f, music.source2.volume);
    }

    [Fact]
    public void SaveAndExitWithoutARespawnScriptSavesNothing()
    {
        MenuTests.Music();
        // This player has no PlayerRespawn, so HasSaveData stays 0, but the menu scene still
        // loads.
        PauseManager pause = Pause(Player(Vector3.zero));
        Engine.Step();

        pause.SaveAndExit();
        Engine.Step();

        Assert.Equal(0, PlayerPrefs.GetInt("HasSaveData"));
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Builds the EndManager with its own Image and five AudioSources on one object, plus separate
    /// game-over and pause-system objects. The game-over panel is hidden so the test can see the
    /// ending show it, and the trigger box at z = 5 starts the ending.
    /// </summary>
    private EndManager End(GameObject player, GameObject bed)
    {
        EndManager end = null;
        Engine.Build("End Manager", Vector3.zero, go => end = Add<EndManager>(go, "fadeImage", go.AddComponent<Image>(),
            "gameOverPanel", Engine.Build("Game Over", Vector3.zero), "pauseSystem", Engine.Build("Pause System", Vector3.zero),
            "playerController", player.GetComponent<FirstPersonController>(), "animator", player.GetComponent<Animator>(),
            "bedPosition", bed.transform, "menuSceneName", "Main Menu", "footstepsAudio", go.AddComponent<AudioSource>(),
            "doorCloseAudio", go.AddComponent<AudioSource>(), "thudAudio", go.AddComponent<AudioSource>(),
            "buzzingAudio", go.AddComponent<AudioSource>(), "heartbeatAudio", go.AddComponent<AudioSource>()));
        end.gameOverPanel.SetActive(false);
        Engine.Build("End Trigger", new Vector3(0f, 0f, 5f), go =>
        {
            Box(go, new Vector3(2f, 2f, 2f), true);
            Add<EndTrigger>(go, "endManager", end);
        });
        return end;
    }

    /// <summary>
    /// Adds the inputs, FirstPersonController and Animator that the ending disables and animates.
    /// </summary>
    private static GameObject EndPlayer() => Player(Vector3.zero, go =>
    {
        go.AddComponent<StarterAssetsInputs>();
        go.AddComponent<FirstPersonController>();
        go.AddComponent<Animator>();
    });

    [Fact]
    public void TheEndTriggerPlaysTheEndingAndReturnsToTheMenu()
    {
        MenuTests.Music();
        // A save exists beforehand so the test can see the ending clear HasSaveData.
        PlayerPrefs.SetInt("HasSaveData", 1);
        GameObject player = EndPlayer();
        GameObject bed = Engine.Build("Bed", new Vector3(10f, 0f, 10f));
        EndManager end = End(player, bed);
        Cursor.lockState = CursorLockMode.Locked;
        Engine.Step();

        player.transform.position = new Vector3(0f, 0f, 5f);
        // Entering the trigger disables movement, hides the pause system and plays WalkAndFall
        // within one step.
        Engine.Step();
        Assert.False(end.playerController.enabled);
        Assert.False(end.pauseSystem.activeSelf);
        Assert.Equal("WalkAndFall", end.animator.playedState);

        // After 20 s the player has been placed at the bed and the heartbeat has stopped. After 25
        // s more, the game-over panel, TurnInBed, a cleared save, a free cursor and the menu scene
        // follow.
        Engine.Run(20f);
        Assert.Equal(bed.transform.position, player.transform.position);
        Assert.False(end.heartbeatAudio.isPlaying);

        Engine.Run(25f);
        Assert.True(end.gameOverPanel.activeSelf);
        Assert.Equal("TurnInBed", end.animator.playedState);
        Assert.Equal(0, PlayerPrefs.GetInt("HasSaveData"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheEndTriggerFiresOnce()
    {
        MenuTests.Music();
        GameObject player = EndPlayer();
        EndManager end = End(player, Engine.Build("Bed", Vector3.zero));
        Engine.Step();

        player.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Run(1f);
        // The player leaves the trigger and enters it again, which must not start the ending a
        // second time.
        player.transform.position = Vector3.zero;
        Engine.Step();
        player.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Run(1f);

        // A second run of the ending would have restarted the crossfade from silence.
        Assert.InRange(end.buzzingAudio.volume, 0.38f, 0.45f);
    }

    [Fact]
    public void TheTutorialPromptPausesForAClickPerPage()
    {
        TextMeshProUGUI text = null;
        CanvasGroup group = null;
        // The prompt's trigger box is at z = 5, and its canvas group starts at alpha 0 so the test
        // can tell when it is shown.
        GameObject prompt = Engine.Build("Tutorial", new Vector3(0f, 0f, 5f), go =>
        {
            Box(go, new Vector3(2f, 2f, 2f), true);
            Add<TutorialPrompt>(go, "promptText", text = go.AddComponent<TextMeshProUGUI>(), "uiCanvasGroup", group = go.AddComponent<CanvasGroup>());
        });
        group.alpha = 0f;
        GameObject player = Player(Vector3.zero);
        Engine.Step();

        // Entering shows the first page: time stops, the cursor is freed, alpha goes to 1 and the
        // text mentions RED.
        player.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(1f, group.alpha);
        Assert.Contains("RED", text.text);

        // Holding the left button moves the prompt on to the BLUE page.
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Run(1f);
        Assert.Contains("BLUE", text.text);
        Input.SetKey(KeyCode.Mouse0, false);
        Engine.Step();
        // The != null check uses Unity's overloaded comparison, so it stays true until the object
        // is destroyed.
        Assert.True(prompt != null);

        // The final click hides the UI, restores timeScale and the cursor lock, and destroys the
        // prompt object.
        Press(KeyCode.Mouse0);
        Engine.Run(1f);
        Assert.Equal(0f, group.alpha);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(prompt == null);
    }

    [Fact]
    public void TheTransitionFadesToBlackThenLoadsTheNextScene()
    {
        Image fade = null;
        // The fade image starts fully transparent and fadeDuration is 1 s. So 0.5 s after
        // entering, alpha is about halfway and the scene has not changed; a second later the image
        // is opaque and Institution is active.
        Engine.Build("Transition", new Vector3(0f, 0f, 5f), go =>
        {
            Box(go, new Vector3(2f, 2f, 2f), true);
            fade = go.AddComponent<Image>();
            fade.color = new Color(0f, 0f, 0f, 0f);
            Add<SimpleFader>(go, "fadeImage", fade, "fadeDuration", 1f);
            Add<transitionCollider>(go, "TransitionToScene", "Institution");
        });
        GameObject player = Player(Vector3.zero);
        Engine.Step();

        player.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Run(0.5f);
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        Assert.NotEqual("Institution", SceneManager.GetActiveScene().name);

        Engine.Run(1f);
        Assert.Equal(1f, fade.color.a);
        Assert.Equal("Institution", SceneManager.GetActiveScene().name);
    }
}
