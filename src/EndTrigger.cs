using UnityEngine;

/// <summary>
/// Calls StartEndSequence only once, on the first Player entry.
/// </summary>
public class EndTrigger : MonoBehaviour
{
    public EndManager endManager; // Assign "EndManager" object here

    private bool hasTriggered = false;

    void OnTriggerEnter(Collider other)
    {
        // Check if it's actually the player
        if (other.CompareTag("Player") && !hasTriggered)
        {
            hasTriggered = true;
            endManager.StartEndSequence();
        }
    }
}
