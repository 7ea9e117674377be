using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Button continueButton;
    public static bool isNewGame;

    [SerializeField] private GameObject mainMenu;
    [SerializeField] private string startSceneName = "";
    [SerializeField] private GameObject precautionScreen;

    /// <summary>
    /// Refreshed in both Awake and OnEnable, so returning to this menu shows the current save
    /// state.
    /// </summary>
    void Awake()
    {
        // Refresh continue button state
        RefreshContinueButton();
    }

    void OnEnable()
    {
        RefreshContinueButton();
    }

    public void RefreshContinueButton()
    {
        if (continueButton != null)
        {
            // Check if HasSaveData is 1
            bool hasSave = PlayerPrefs.GetInt("HasSaveData", 0) == 1;
            // SavedScene is only logged. Whether Continue is shown depends solely on HasSaveData.
            string savedScene = PlayerPrefs.GetString("SavedScene", "NONE");
            
            Debug.Log($"[Save Check] HasSave: {hasSave} | SavedScene String: '{savedScene}'");
            
            // Enable Continue button if we found save data
            continueButton.gameObject.SetActive(hasSave);
        }
    }

    public void PrecautionNewGame()
    {

        // Check if we already have save data by looking at the UI state
        if (continueButton.gameObject.activeSelf)
        {
            ShowMakeSureScreen();
        }
        else
        {
            NewGame();
        }
    }
    
    public void NewGame()
    {
        // Stop loading save points
        isNewGame = true;
        
        // Hard wipe the save data so it doesn't interfere later
        PlayerPrefs.DeleteKey("HasSaveData");
        PlayerPrefs.DeleteKey("PlayerX");
        PlayerPrefs.DeleteKey("PlayerY");
        PlayerPrefs.DeleteKey("PlayerZ");

        LockMouse();
        SceneManager.LoadScene(startSceneName);
    }

    public void ContinueGame()
    {
        // Lower the gate so the next scene knows to spawn the player at the end of its previous scene 
        isNewGame = false;

        // Get the scene to load
        string sceneToLoad = PlayerPrefs.GetString("SavedScene");

        // The mouse is locked before loading so the level starts with the cursor captured.
        LockMouse();
        // Transition to Pause-Menu music state
        BackgroundMusicManager.Instance.FadeToMix(
            pauseVolume: 0.15f,               
            woodsMusicVolume: 0.02f,            
            institutionMusicVolume: 0.08f,      
            pauseMenuMusicVolume: 0.1f,         
            transitionDuration: 4f
        );
        // Move to the appropriate scene
        SceneManager.LoadScene(sceneToLoad);
    }

    private void LockMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void ShowMakeSureScreen()
    {
        precautionScreen.SetActive(true);
        mainMenu.SetActive(false);
    }

    public void ShowMainMenu()
    {
        precautionScreen.SetActive(false);
        mainMenu.SetActive(true);
    }
}
