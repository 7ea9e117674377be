// The start: plays Unity's part. It builds the objects that the game's two scenes hold, sets their
// fields as the scene data would, and runs frames of the stand-in's loop with input.
using System;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

const string LevelScene = "Bedroom";
MainMenu menu = null;
GameObject player = null;
IntroManager intro = null;
KeypadManager keypad = null;
DoorController door = null;
PauseManager pause = null;

AudioSource Audio(GameObject go, float seconds)
{
    AudioSource source = go.AddComponent<AudioSource>();
    source.clip = AudioClip.Create(go.name, (int)(44100 * seconds), 1, 44100, false);
    return source;
}

void BuildMainMenu()
{
    Engine.Build("Background Music", Vector3.zero, go =>
    {
        var music = go.AddComponent<BackgroundMusicManager>();
        music.source1 = Audio(go, 60f);
        music.source2 = Audio(go, 60f);
        music.source3 = Audio(go, 60f);
        music.source4 = Audio(go, 60f);
    });
    GameObject continueButton = Engine.Build("Continue Button", Vector3.zero, go => go.AddComponent<Button>());
    GameObject panel = Engine.Build("Main Menu Panel", Vector3.zero);
    GameObject precaution = Engine.Build("Precaution Screen", Vector3.zero);
    precaution.SetActive(false);
    Engine.Build("Main Menu", Vector3.zero, go =>
    {
        menu = go.AddComponent<MainMenu>();
        menu.continueButton = continueButton.GetComponent<Button>();
        Engine.Set(menu, "mainMenu", panel);
        Engine.Set(menu, "precautionScreen", precaution);
        Engine.Set(menu, "startSceneName", LevelScene);
    });
}

void BuildLevel()
{
    Engine.Build("Floor", new Vector3(0f, -0.5f, 0f), go => go.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f));
    GameObject cameraRoot = Engine.Build("PlayerCameraRoot", new Vector3(0f, 1.6f, 0f));
    player = Engine.Build("Player", Vector3.zero, go =>
    {
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        go.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        go.AddComponent<FirstPersonController>().CinemachineCameraTarget = cameraRoot;
        go.AddComponent<StarterAssetsInputs>();
        go.AddComponent<PlayerInput>();
        go.AddComponent<Animator>();
        go.AddComponent<CrouchAndSlide>();
        Engine.Set(go.AddComponent<Phaser>(), "phasingFeature", ScriptableObject.CreateInstance<ScriptableRendererFeature>());
        go.AddComponent<PlayerRespawn>();
        cameraRoot.transform.SetParent(go.transform);
    });
    Camera view = Engine.Build("Main Camera", new Vector3(0f, 1.6f, 0f), go =>
    {
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        go.transform.SetParent(cameraRoot.transform);
    }).GetComponent<Camera>();

    GameObject pauseMenu = Engine.Build("Pause Menu", Vector3.zero);
    GameObject pauseSystem = Engine.Build("Pause System", Vector3.zero, go =>
    {
        pause = go.AddComponent<PauseManager>();
        pause.pauseMenuUI = pauseMenu;
        Engine.Set(pause, "playerRespawnScript", player.GetComponent<PlayerRespawn>());
        Engine.Set(pause, "playerInput", player.GetComponent<PlayerInput>());
    });
    Engine.Build("Level Initializer", Vector3.zero, go =>
    {
        var initializer = go.AddComponent<LevelInitializer>();
        initializer.player = player;
        Engine.Set(initializer, "thisSceneName", LevelScene);
    });
    Engine.Build("Intro", Vector3.zero, go =>
    {
        intro = go.AddComponent<IntroManager>();
        intro.storyPanel = Engine.Build("Story Panel", Vector3.zero);
        intro.namePanel = Engine.Build("Name Panel", Vector3.zero);
        intro.fadeImage = go.AddComponent<Image>();
        intro.animator = player.GetComponent<Animator>();
        intro.playerController = player.GetComponent<FirstPersonController>();
        intro.pauseSystem = pauseSystem;
        intro.footstepsAudio = Audio(go, 4f);
        intro.doorCloseAudio = Audio(go, 2f);
        intro.sirenAudio = Audio(go, 8f);
    });

    door = Engine.Build("Escape Door", new Vector3(0f, 1f, 9f), go =>
    {
        go.AddComponent<Animator>();
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<DoorController>();
    }).GetComponent<DoorController>();
    Engine.Build("Keypad", new Vector3(1f, 1.5f, 8f), go =>
    {
        keypad = go.AddComponent<KeypadManager>();
        Engine.Set(keypad, "correctCode", "729");
        Engine.Set(keypad, "lengthOfCorrectCode", 3);
        Engine.Set(keypad, "displayText", go.AddComponent<TextMeshPro>());
        Engine.Set(keypad, "escapeDoor", door);
        Engine.Set(keypad, "playerCamera", view);
    });
}

void Show(string step, string state) => Console.WriteLine($"> {step}: {state}");
string Scene() => SceneManager.GetActiveScene().name;
string Control() => player.GetComponent<FirstPersonController>().enabled ? "player has control" : "player has no control";
void Press(KeyCode key)
{
    Input.SetKey(key, true);
    Engine.Step();
    Input.SetKey(key, false);
}

// A first start: no save yet.
Engine.Reset();
SceneManager.sceneLoaded += (scene, mode) =>
{
    if (scene.name == "Main Menu") BuildMainMenu();
    else BuildLevel();
};
SceneManager.LoadScene("Main Menu");
Engine.Step();
Engine.Step();
Show("Main menu", $"Continue shown: {menu.continueButton.gameObject.activeSelf}");

menu.PrecautionNewGame();
Engine.Step();
Engine.Step();
Show("New Game", $"scene '{Scene()}', story panel shown: {intro.storyPanel.activeSelf}, {Control()}");

float introStart = Time.time;
while (!player.GetComponent<FirstPersonController>().enabled && Time.time - introStart < 120f) Engine.Step();
Show("Intro", $"played for {Time.time - introStart:F1} s, {Control()}, fade alpha {intro.fadeImage.color.a}");

player.GetComponent<StarterAssetsInputs>().move = new Vector2(0f, 1f);
Engine.Run(1f);
player.GetComponent<StarterAssetsInputs>().move = new Vector2(0f, 0f);
Engine.Run(0.6f);
Show("Walk to the keypad", $"player at {player.transform.position}, keypad shows '{keypad.GetComponent<TextMeshPro>().text}'");

foreach (string digit in new[] { "7", "2", "9" }) keypad.AddNumber(digit);
Show("Keypad 7, 2, 9", $"keypad shows '{keypad.GetComponent<TextMeshPro>().text}'");
keypad.Enter();
Engine.Run(2.5f);
Show("Enter", $"keypad shows '{keypad.GetComponent<TextMeshPro>().text}', door open: {door.GetComponent<Animator>().GetBool("IsOpen")}");

Press(KeyCode.Escape);
Show("Escape", $"paused: {PauseManager.isPaused}, time scale {Time.timeScale}, pause menu shown: {pause.pauseMenuUI.activeSelf}, cursor {Cursor.lockState}");

pause.SaveAndExit();
Engine.Step();
Engine.Step();
Show("Save and Exit", $"scene '{Scene()}', saved '{PlayerPrefs.GetString("SavedScene")}' at ({PlayerPrefs.GetFloat("PlayerX")}, {PlayerPrefs.GetFloat("PlayerY")}, {PlayerPrefs.GetFloat("PlayerZ")}), Continue shown: {menu.continueButton.gameObject.activeSelf}");

menu.ContinueGame();
Engine.Step();
Engine.Step();
Show("Continue", $"scene '{Scene()}', player at {player.transform.position}, story panel shown: {intro.storyPanel.activeSelf}, {Control()}");
return 0;
