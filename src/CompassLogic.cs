/*
 * Rotates this compass about its local Z axis each frame to follow the player's yaw. It skips
 * updates while the game is paused and logs when no player is assigned.
 */
using UnityEngine;

public class CompassLogic : MonoBehaviour
{
    [Header("Setup")]
    [SerializeField] private Transform _playerTransform;

    private Vector3 _newRotation = Vector3.zero;

    void Update()
    {
        if (PauseManager.isPaused)
            return;

        if (_playerTransform == null)
        {
            Debug.Log("No player reference for the compass");
            return;
        }

        // The 90-degree offset means a player yaw of 0 gives a Z of 90, and a yaw of 90 gives a Z
        // of 180.
        _newRotation.z = _playerTransform.eulerAngles.y + 90;
        this.transform.localRotation = Quaternion.Euler(_newRotation);
    }
}
