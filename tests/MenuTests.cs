/*
 * These tests cover the main menu, starting a new game or continuing a save, the intro sequence
 * and the background music manager. Menu(), Music() and Intro() build these pieces with their
 * dependencies. Music() and Intro() are internal static so other test classes can reuse them, and
 * Intro() also builds the player rig the intro controls. Most tests seed PlayerPrefs first, then
 * call a menu or manager method and check the active scene, the cursor, PlayerPrefs and the music
 * volumes after time has advanced. The static MainMenu.isNewGame flag decides whether the intro
 * plays or control comes back at once.
 */
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Main menu, save and continue, intro cutscene and the ambient music (jobs 1 to 6, 10).</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Assigned in Menu() so tests can check which panel and buttons are showing.
    /// </summary>
    private GameObject continueButton, panel, precaution;

    private MainMenu Menu()
    {
        continueButton = Engine.Build("Continue", Vector3.zero, go => go.AddComponent<Button>());
        panel = Engine.Build("Main Menu Panel", Vector3.zero);
        precaution = Engine.Build("Precaution Screen", Vector3.zero);
        // The precaution screen starts hidden and is shown only when a new game is requested over
        // an existing save.
        precaution.SetActive(false);
        MainMenu menu = null;
        Engine.Build("Menu", Vector3.zero, go => menu = Add<MainMenu>(go, "continueButton", continueButton.GetComponent<Button>(),
            "mainMenu", panel, "precautionScreen", precaution, "startSceneName", "Level"));
        return menu;
    }

    internal static BackgroundMusicManager Music()
    {
        BackgroundMusicManager music = null;
        Engine.Build("Music", Vector3.zero, go => music = Add<BackgroundMusicManager>(go, "source1", go.AddComponent<AudioSource>(),
            "source2", go.AddComponent<AudioSource>(), "source3", go.AddComponent<AudioSource>(), "source4", go.AddComponent<AudioSource>()));
        return music;
    }

    internal static IntroManager Intro()
    {
        IntroManager intro = null;
        GameObject player = Engine.Build("Player", Vector3.zero, go =>
        {
            go.AddComponent<CharacterController>();
            go.AddComponent<StarterAssetsInputs>();
            go.AddComponent<FirstPersonController>();
            go.AddComponent<Animator>();
        });
        Engine.Build("Intro", Vector3.zero, go => intro = Add<IntroManager>(go,
            "storyPanel", Engine.Build("Story", Vector3.zero), "namePanel", Engine.Build("Name", Vector3.zero),
            "fadeImage", go.AddComponent<Image>(), "animator", player.GetComponent<Animator>(),
            "playerController", player.GetComponent<FirstPersonController>(), "pauseSystem", Engine.Build("Pause System", Vector3.zero),
            "footstepsAudio", Clip(go, 2), "doorCloseAudio", Clip(go, 1), "sirenAudio", go.AddComponent<AudioSource>()));
        return intro;
    }

    /// <summary>
    /// Creates a silent clip of 44100 × seconds samples at 44100 Hz, so it lasts exactly that many
    /// seconds; the intro test checks the next stage just after the 2 s footsteps clip ends.
    /// </summary>
    private static AudioSource Clip(GameObject go, int seconds)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = AudioClip.Create("clip", 44100 * seconds, 1, 44100, false);
        return source;
    }

    [Fact]
    public void NewGameFromAnEmptyMenuStartsTheIntro()
    {
        IntroManager intro = null;
        // The intro is built in the sceneLoaded handler so that it exists in the Level scene the
        // menu loads.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Level") intro = Intro(); };
        Music();
        MainMenu menu = Menu();
        Engine.Step();

        // With no save, PrecautionNewGame skips the warning and loads Level; two steps are taken
        // before the test checks the scene and the intro's first stage.
        menu.PrecautionNewGame();
        Engine.Step();
        Engine.Step();

        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.True(intro.storyPanel.activeSelf);
        Assert.False(intro.playerController.enabled);
    }

    [Fact]
    public void ContinueIsShownOnlyWithASave()
    {
        MainMenu menu = Menu();
        Assert.False(continueButton.activeSelf);

        // Disabling and re-enabling the menu makes it look at HasSaveData again, and the Continue
        // button then appears.
        menu.gameObject.SetActive(false);
        PlayerPrefs.SetInt("HasSaveData", 1);
        menu.gameObject.SetActive(true);
        Assert.True(continueButton.activeSelf);
    }

    [Fact]
    public void NewGameWithASaveAsksFirstThenWipesIt()
    {
        PlayerPrefs.SetInt("HasSaveData", 1);
        PlayerPrefs.SetFloat("PlayerX", 4f);
        MainMenu menu = Menu();

        menu.PrecautionNewGame();
        Assert.True(precaution.activeSelf);
        Assert.False(panel.activeSelf);
        menu.ShowMainMenu();
        Assert.False(precaution.activeSelf);
        Assert.True(panel.activeSelf);
        // Going back to the panel must not load any scene.
        Assert.Equal("", SceneManager.GetActiveScene().name ?? "");

        // NewGame wipes the save, so HasSaveData and PlayerX read the PlayerPrefs default of 0,
        // the cursor is locked and hidden, and Level loads.
        menu.NewGame();
        Engine.Step();
        Assert.True(MainMenu.isNewGame);
        Assert.Equal(0, PlayerPrefs.GetInt("HasSaveData"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("PlayerX"));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ContinueLoadsTheSavedSceneAndFadesToThePlayMix()
    {
        BackgroundMusicManager music = Music();
        PlayerPrefs.SetInt("HasSaveData", 1);
        PlayerPrefs.SetString("SavedScene", "Woods");
        MainMenu menu = Menu();
        // The flag is set to true first to show that continuing clears it.
        MainMenu.isNewGame = true;

        menu.ContinueGame();
        // After 4.5 s the four sources have faded to the play mix of 0.15, 0.02, 0.08 and 0.1.
        Engine.Run(4.5f);

        Assert.False(MainMenu.isNewGame);
        Assert.Equal("Woods", SceneManager.GetActiveScene().name);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(new[] { 0.15f, 0.02f, 0.08f, 0.1f }, new[] { music.source1.volume, music.source2.volume, music.source3.volume, music.source4.volume });
    }

    [Fact]
    public void QuitClosesTheApplication()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Menu().QuitGame();
        Assert.True(quit);
    }

    [Fact]
    public void OneMusicManagerKeepsPlayingAcrossScenes()
    {
        BackgroundMusicManager music = Music();
        // As soon as it is created, the manager has source1 playing and looping and source4
        // playing.
        Assert.True(music.source1.isPlaying && music.source1.loop && music.source4.isPlaying);

        SceneManager.LoadScene("Level");
        Engine.Step();
        // A second manager built after a scene change destroys itself, so its reference compares
        // equal to null and Instance still refers to the first.
        BackgroundMusicManager duplicate = Music();

        Assert.True(duplicate == null);
        Assert.Same(music, BackgroundMusicManager.Instance);
    }

    [Fact]
    public void ANewFadeReplacesTheOneRunning()
    {
        BackgroundMusicManager music = Music();
        // The mix is zeroed and a 4 s fade-in is cut off after 1 s, with source1 between 0.2 and
        // 0.3. The 1 s fade-out must replace it and end at 0 instead of the volume rising again.
        music.SetAmbientMix(0f, 0f, 0f, 0f);
        music.FadeInAll(4f);
        Engine.Run(1f);
        Assert.InRange(music.source1.volume, 0.2f, 0.3f);

        music.FadeOutAll(1f);
        Engine.Run(2f);
        Assert.Equal(0f, music.source1.volume);
    }

    [Fact]
    public void AContinuedLevelPutsThePlayerAtTheSavedCheckpoint()
    {
        PlayerPrefs.SetInt("HasSaveData", 1);
        PlayerPrefs.SetString("SavedScene", "Level");
        PlayerPrefs.SetFloat("PlayerX", 3f);
        PlayerPrefs.SetFloat("PlayerZ", 7f);
        // The player starts at (1, 0, 0). The initializer moves it to the saved X and Z with Y at
        // its default 0, giving (3, 0, 7), and that point becomes the respawn checkpoint.
        GameObject player = Player(new Vector3(1f, 0f, 0f), go => go.AddComponent<PlayerRespawn>());
        Engine.Build("Level Initializer", Vector3.zero, go => Add<LevelInitializer>(go, "player", player, "thisSceneName", "Level"));
        Engine.Step();
        Assert.Equal(new Vector3(3f, 0f, 7f), player.transform.position);

        player.transform.position = new Vector3(9f, 9f, 9f);
        // Respawn returns the player to the checkpoint and leaves the CharacterController enabled.
        player.GetComponent<PlayerRespawn>().Respawn();
        Assert.Equal(new Vector3(3f, 0f, 7f), player.transform.position);
        Assert.True(player.GetComponent<CharacterController>().enabled);
    }

    [Fact]
    public void ASaveOfAnotherSceneIsIgnored()
    {
        PlayerPrefs.SetInt("HasSaveData", 1);
        // The save names another scene, so the player stays where it started and its checkpoint is
        // that start.
        PlayerPrefs.SetString("SavedScene", "Woods");
        PlayerPrefs.SetFloat("PlayerX", 3f);
        GameObject player = Player(new Vector3(1f, 0f, 0f), go => go.AddComponent<PlayerRespawn>());
        Engine.Build("Level Initializer", Vector3.zero, go => Add<LevelInitializer>(go, "player", player, "thisSceneName", "Level"));
        Engine.Step();

        Assert.Equal(new Vector3(1f, 0f, 0f), player.transform.position);
        Assert.Equal(new Vector3(1f, 0f, 0f), player.GetComponent<PlayerRespawn>().GetCurrentCheckpoint());
    }

    [Fact]
    public void TheIntroPlaysThroughAndHandsBackControl()
    {
        // isNewGame set to true selects the full intro rather than immediate control.
        MainMenu.isNewGame = true;
        Music();
        IntroManager intro = Intro();
        Engine.Step();
        Assert.True(intro.storyPanel.activeSelf);
        Assert.False(intro.pauseSystem.activeSelf);
        Assert.True(intro.footstepsAudio.isPlaying);

        // Once the 2 s footsteps clip has played, the story panel gives way to the name panel and
        // the door-close sound.
        Engine.Run(2.1f);
        Assert.False(intro.storyPanel.activeSelf);
        Assert.True(intro.namePanel.activeSelf);
        Assert.True(intro.doorCloseAudio.isPlaying);

        // 30 s covers the rest of the intro. By then control and pausing are back, the animator is
        // disabled after GetUp, the fade is clear and source1 is at the play level of 0.15.
        Engine.Run(30f);
        Assert.True(intro.playerController.enabled);
        Assert.True(intro.pauseSystem.activeSelf);
        Assert.False(intro.animator.enabled);
        Assert.Equal("GetUp", intro.animator.playedState);
        Assert.Equal(0f, intro.fadeImage.color.a);
        Assert.Equal(0.15f, BackgroundMusicManager.Instance.source1.volume);
    }

    [Fact]
    public void AContinuedGameGetsControlAtOnce()
    {
        // isNewGame is not set here, and after a single step control is back, pausing is allowed,
        // the story panel is hidden and the fade is clear.
        IntroManager intro = Intro();
        intro.playerController.enabled = false;
        Engine.Step();

        Assert.True(intro.playerController.enabled);
        Assert.True(intro.pauseSystem.activeSelf);
        Assert.False(intro.storyPanel.activeSelf);
        Assert.Equal(0f, intro.fadeImage.color.a);
    }
}
