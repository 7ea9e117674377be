/*
 * Makes its CapsuleCollider a trigger on Awake, logs every contact, and respawns any entering
 * collider that has a PlayerRespawn on itself or a parent.
 */
using UnityEngine;

public class LaserHazard : MonoBehaviour
{
    void Awake()
    {
        // Ensure the attached collider is a trigger so the player doesn't get blocked
        CapsuleCollider col = GetComponent<CapsuleCollider>();
        if (col == null)
        {
            Debug.LogError("LaserHazard requires a CapsuleCollider!", this);
            return;
        }
        col.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Laser touched: " + other.name);
        
        // Searching parents lets a hit on any child collider of the player count.
        PlayerRespawn player = other.GetComponentInParent<PlayerRespawn>();
        if (player != null)
        {
            Debug.Log("Player hit by laser!");
            player.Respawn();
        }
    }
}
