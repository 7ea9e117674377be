/*
 * Toggles pause on Escape: pausing freezes Time.timeScale, shows the pause menu, disables the
 * PlayerInput actions and frees the cursor, and Resume undoes each of these steps. SaveAndExit
 * writes the current checkpoint and active scene name to PlayerPrefs, restores normal time, fades
 * the music mix and loads the Main Menu scene.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    public static bool isPaused;
    public GameObject pauseMenuUI;
    public Vector3 StoredPosition;
    [SerializeField] private PlayerRespawn playerRespawnScript;
    [SerializeField] private PlayerInput playerInput;

    void Start()
    {
        // Making sure everything is "unpaused"
        pauseMenuUI.SetActive(false);
        // isPaused is static and keeps its value across scene loads, so it is cleared here for
        // each new scene.
        isPaused = false;
    }
    void Update()
    {
        // Update and Input.GetKeyDown keep working while timeScale is 0, so Escape can still
        // unpause.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Resume()
    {
        // Unpauses
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f; // Normal time
        isPaused = false;

        if (playerInput != null)
        {
            playerInput.actions.Enable();
        }

        // Re-lock the mouse
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Pause()
    {
        // Pauses
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f; // Stop Time
        isPaused = true;

        if (playerInput != null)
        {
            playerInput.actions.Disable();
        }

        // Unlock Mouse so we can click UI
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void SaveAndExit()
    {
        // Save the player's position and current checkpoint before exiting
        SaveCurrentState();

        // Restore normal time and transition back to main menu
        Time.timeScale = 1f;
        // Time was set back to 1 just above, because a timeScale of 0 would otherwise carry over
        // into the loaded menu scene.
        BackgroundMusicManager.Instance.FadeToMix(
            pauseVolume: .5f,              
            woodsMusicVolume: 0f,            
            institutionMusicVolume: 0f,      
            pauseMenuMusicVolume: 0f,         
            transitionDuration: 1.5f
        );
        // Load the main menu
        SceneManager.LoadScene("Main Menu");
    }

    private void SaveCurrentState()
    {
        if (playerRespawnScript != null)
        {
            // Saves the last checkpoint rather than the live position, so continuing starts the
            // player at that checkpoint.
            Vector3 currentPos = playerRespawnScript.GetCurrentCheckpoint();
            
            // Track WHICH scene the player was in
            PlayerPrefs.SetString("SavedScene", SceneManager.GetActiveScene().name);
            
            PlayerPrefs.SetFloat("PlayerX", currentPos.x);
            PlayerPrefs.SetFloat("PlayerY", currentPos.y);
            PlayerPrefs.SetFloat("PlayerZ", currentPos.z);
            // HasSaveData is set after the coordinates and scene name it marks as valid, and
            // PlayerPrefs.Save writes everything to disk at once.
            PlayerPrefs.SetInt("HasSaveData", 1);
            PlayerPrefs.Save();

            Debug.Log("Game Saved via Pause Menu");
        }
        else
        {
            Debug.LogError("Save Failed: Player Respawn Script reference is missing in this scene!");
        }
    }

    
}
