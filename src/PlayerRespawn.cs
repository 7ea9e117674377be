using UnityEngine;

/// <summary>
/// Holds the checkpoint the player returns to; it starts as the player's position when the scene
/// starts.
/// </summary>
public class PlayerRespawn : MonoBehaviour
{
    private Vector3 currentCheckpoint;

    void Start()
    {
        currentCheckpoint = transform.position;
    }

    public void SetNewCheckpoint(Vector3 checkpoint)
    {
        currentCheckpoint = checkpoint;
    }

    public Vector3 GetCurrentCheckpoint()
    {
        return currentCheckpoint;
    }

    public void Respawn()
    {
        // Disable it so Unity allows us to teleport the player instantly
        CharacterController cc = GetComponent<CharacterController>();
        if (cc != null) cc.enabled = false;

        transform.position = currentCheckpoint;

        if (cc != null) cc.enabled = true;
    }
}
