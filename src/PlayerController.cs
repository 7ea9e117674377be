/*
 * Handles physics-based movement, jumping, a hold-to-phase mode and E-key interaction for the
 * player. Update polls button presses, and FixedUpdate writes the Rigidbody velocity from the
 * movement axes. Holding the right mouse button turns off Player–Phasable collisions, enables a
 * URP renderer feature and sets isPhasing; releasing it reverses all three. Touching a
 * Laser-tagged collider calls Respawn on the PlayerRespawn component.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float jumpForce = 5f;
    [SerializeField] private float groundDistance = 1.1f;
    [SerializeField] private float distanceToTrigger = 3f;
    [SerializeField] private LayerMask interactableLayer;

    private Collider myCollider;
    private Rigidbody myRigidbody;

    [SerializeField] private LayerMask groundMask;

    [SerializeField] private UnityEngine.Rendering.Universal.ScriptableRendererFeature phasingFeature;

    public bool isPhasing = false;

    void Start()
    {
        myCollider = GetComponent<Collider>();
        myRigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // Both layer indices are looked up by name every frame, and NameToLayer returns -1 if a
        // name does not exist.
        int playerLayer = LayerMask.NameToLayer("Player");
        int phasableLayer = LayerMask.NameToLayer("Phasable");

        if (Input.GetMouseButtonDown(1))
        {
            // IgnoreLayerCollision is a global physics setting, so it affects every object on
            // these two layers, not only this player.
            Physics.IgnoreLayerCollision(playerLayer, phasableLayer, true);
            phasingFeature.SetActive(true);
            isPhasing = true;
        }

        if (Input.GetMouseButtonUp(1))
        {
            Physics.IgnoreLayerCollision(playerLayer, phasableLayer, false);
            phasingFeature.SetActive(false);
            isPhasing = false;
        }

        // A jump is allowed only when the downward ray from the pivot hits groundMask within
        // groundDistance.
        if (Input.GetKeyDown(KeyCode.Space) && IsGrounded())
        {
            Jump();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            RaycastHit hit;
            // The E raycast from the screen centre uses the interactable it hits within reach.
            bool didHit = Physics.Raycast(
                Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)),
                out hit,
                distanceToTrigger,
                interactableLayer
            );
            if (didHit) hit.collider.GetComponent<Interactable>()?.Interact();
        }
    }

    void FixedUpdate()
    {
        HandleMovement();
    }

    void HandleMovement()
    {
        float moveX = Input.GetAxisRaw("Horizontal");
        float moveZ = Input.GetAxisRaw("Vertical");

        // Normalizing keeps diagonal speed equal to straight speed. Input (1, 1) becomes length 1,
        // giving speed 5 rather than about 7.07.
        Vector3 moveDirection = (transform.forward * moveZ + transform.right * moveX).normalized;

        // Only the horizontal velocity is replaced, and the current Y velocity is kept so gravity
        // and jumps still work.
        myRigidbody.linearVelocity = new Vector3(
            moveDirection.x * moveSpeed,
            myRigidbody.linearVelocity.y,
            moveDirection.z * moveSpeed
        );
    }

    bool IsGrounded()
    {
        return Physics.Raycast(transform.position, Vector3.down, groundDistance, groundMask);
    }

    void Jump()
    {
        // Zeroing the vertical velocity before the impulse makes every jump the same height, even
        // when jumping while still falling.
        myRigidbody.linearVelocity = new Vector3(myRigidbody.linearVelocity.x, 0f, myRigidbody.linearVelocity.z);

        myRigidbody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Laser"))
        {
            GetComponent<PlayerRespawn>().Respawn();
        }
    }
}
