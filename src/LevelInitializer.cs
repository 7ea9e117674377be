using UnityEngine;

public class LevelInitializer : MonoBehaviour
{
    public GameObject player;
    [SerializeField] private string thisSceneName;

    /// <summary>
    /// Moves the player to the saved checkpoint only when a save exists and the scene name matches
    /// the one it was saved from.
    /// </summary>
    void Start()
    {
        // Check if a save exists AND if we are in the correct level
        if (PlayerPrefs.GetInt("HasSaveData", 0) == 1 && thisSceneName == PlayerPrefs.GetString("SavedScene"))
        {
            // Get the CharacterController component
            CharacterController cc = player.GetComponent<CharacterController>();
            
            // Disable it so Unity allows us to teleport the player instantly
            if (cc != null) cc.enabled = false;

            // Read the X, Y, Z saved by the pause menu
            float x = PlayerPrefs.GetFloat("PlayerX");
            float y = PlayerPrefs.GetFloat("PlayerY");
            float z = PlayerPrefs.GetFloat("PlayerZ");

            Vector3 savedPos = new Vector3(x, y, z);
            player.transform.position = savedPos;

            // Update the respawn script so dying doesn't teleport the player back
            if (player.TryGetComponent<PlayerRespawn>(out PlayerRespawn respawnScript))
            {
                // Makes the loaded position the respawn point, so a death goes back here and not
                // to the scene's default checkpoint.
                respawnScript.SetNewCheckpoint(savedPos);
            }

            // Re-enable the movement controller
            if (cc != null) cc.enabled = true;
        }
    }
}
