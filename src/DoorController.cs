using UnityEngine;

/// <summary>
/// Opens while the player stays in the trigger, if canBeOpened is set; UnlockDoor opens it for
/// good.
/// </summary>
public class DoorController : MonoBehaviour
{
    private Animator anim;
    [SerializeField] bool canBeOpened;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && canBeOpened)
        {
            anim.SetBool("IsOpen", true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            anim.SetBool("IsOpen", false);
        }
    }

    public void UnlockDoor()
    {
        anim.SetBool("IsOpen", true);

        // Disabling both this component and the collider stops trigger exit from closing the door
        // again.
        this.enabled = false;
        GetComponent<Collider>().enabled = false;
    }
}
