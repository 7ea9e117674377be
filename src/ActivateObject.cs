/*
 * Activates the assigned object when a Player-tagged collider enters this trigger, and nothing
 * here deactivates it again.
 */
using UnityEngine;

public class ActivateObject : MonoBehaviour
{
    public GameObject objectToActivate;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            objectToActivate.SetActive(true);
        }
    }
}
