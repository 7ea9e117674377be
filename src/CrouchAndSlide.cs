using UnityEngine;
using StarterAssets;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(FirstPersonController))]
public class CrouchAndSlide : MonoBehaviour
{
    [Header("Movement Settings")]
    public float crouchSpeed = 2f;
    public float slideSpeed = 12f;
    public float slideDuration = 1f;
    public float slideCooldown = 1f;

    [Header("Physical Settings")]
    public float crouchHeight = 0.9f;
    public float cameraDropAmount = 0.6f;
    public float cameraSmoothTime = 10f;

    [Header("Visual Settings")]
    public Transform playerModel; // Optional: Assign cat child to auto-scale

    [Header("Collision Settings")]
    public LayerMask ceilingLayerMask = ~0; // Defaults to everything

    /// <summary>
    /// All three components are looked up in Start. StarterAssetsInputs has no RequireComponent, so
    /// Update will fail if it is missing.
    /// </summary>
    private CharacterController _controller;
    private FirstPersonController _fpsController;
    private StarterAssetsInputs _input;
    
    private GameObject _cameraTarget;
    private float defaultHeight;
    private Vector3 defaultCenter;
    private float defaultCamHeight;
    private float targetCamHeight;
    private float defaultSprintSpeed;
    private float defaultMoveSpeed;
    private Vector3 defaultModelScale;
    
    private bool isSliding = false;
    private float lastSlideTime = -999f;
    private bool wasCrouchPressedLastFrame = false;

    private void Start()
    {
        _controller = GetComponent<CharacterController>();
        _fpsController = GetComponent<FirstPersonController>();
        _input = GetComponent<StarterAssetsInputs>();

        // Standing values are captured once at Start. Changing the controller or the speeds at
        // runtime afterwards makes ApplyStand restore stale values.
        defaultHeight = _controller.height;
        defaultCenter = _controller.center;
        
        defaultSprintSpeed = _fpsController.SprintSpeed;
        defaultMoveSpeed = _fpsController.MoveSpeed;

        if (playerModel != null)
        {
            defaultModelScale = playerModel.localScale;
        }

        if (_fpsController.CinemachineCameraTarget != null)
        {
            _cameraTarget = _fpsController.CinemachineCameraTarget;
            defaultCamHeight = _cameraTarget.transform.localPosition.y;
            targetCamHeight = defaultCamHeight;
        }
    }

    private void Update()
    {
        HandleCameraPosition();

        // If sliding, ignore all other crouch inputs/logic
        if (isSliding) return;

        bool isMoving = _controller.velocity.magnitude > 0.1f;
        bool isSprinting = _input.sprint;
        bool isCrouching = _input.crouch;
        bool grounded = _controller.isGrounded;

        // Check if we are pressing Ctrl while sprinting for a Slide
        if (isCrouching && !wasCrouchPressedLastFrame && isSprinting && isMoving && grounded && Time.time > lastSlideTime + slideCooldown)
        {
            StartCoroutine(SlideRoutine());
            // Recording the press here stops the following frames from seeing a new press once the
            // slide finishes.
            wasCrouchPressedLastFrame = isCrouching;
            return;
        }

        // --- Standard Crouch / Uncrouch Logic ---
        bool isCurrentlyCrouched = _controller.height < defaultHeight - 0.1f;
        bool hasCeiling = CheckRoof();

        if (isCrouching)
        {
            // If pressing crouch, push height down
            ApplyCrouch();
        }
        else if (isCurrentlyCrouched && hasCeiling)
        {
            // If not pressing crouch but roof is over head, stay crouched
            ApplyCrouch();
        }
        else
        {
            // No input and no roof, uncrouch
            ApplyStand();
        }

        wasCrouchPressedLastFrame = isCrouching;
    }

    private System.Collections.IEnumerator SlideRoutine()
    {
        // Update returns early while this is set, so no crouch or stand logic interferes with the
        // slide.
        isSliding = true;
        
        // Force collider down to match a slight crouch during the slide
        ApplyCrouch(); 

        // Apply high velocity to movement controller
        _fpsController.SprintSpeed = slideSpeed;
        _fpsController.MoveSpeed = slideSpeed;

        float timer = 0f;
        // Slide continues until duration ends OR player drops off an edge
        while (timer < slideDuration)
        {
            // Time is added before the airborne check, so a slide always lasts at least one frame.
            timer += Time.deltaTime;

            // Exit slide early if airborne
            if (!_controller.isGrounded)
            {
                break;
            }

            yield return null;
        }

        // The slide ends crouched, so crouch speeds hold until ApplyStand restores the normal ones
        _fpsController.SprintSpeed = crouchSpeed;
        _fpsController.MoveSpeed = crouchSpeed;
        // The cooldown begins when the slide ends, whether it ran its full duration or stopped
        // early in the air.
        lastSlideTime = Time.time;
        isSliding = false;
        
        // The next frame's Update() will naturally handle ApplyStand()
        // if we aren't holding crouch and no roof is above us.
    }

    /// <summary>
    /// Does nothing when already at crouchHeight, so calling it every frame does not keep resetting
    /// speeds or scale.
    /// </summary>
    private void ApplyCrouch()
    {
        if (_controller.height != crouchHeight)
        {
            _controller.height = crouchHeight;
            // The center sits at half the height, which keeps the capsule bottom at the transform
            // origin. Example: height 0.9 gives center y 0.45.
            _controller.center = new Vector3(0, crouchHeight / 2f, 0);
            targetCamHeight = defaultCamHeight - cameraDropAmount;

            if (!isSliding)
            {
                _fpsController.MoveSpeed = crouchSpeed;
                _fpsController.SprintSpeed = crouchSpeed;
            }

            if (playerModel != null)
            {
                // Scales the model in proportion to the collider. Example: 0.9 / 1.8 = 0.5 halves
                // the model's Y scale.
                float ratio = crouchHeight / defaultHeight;
                playerModel.localScale = new Vector3(defaultModelScale.x, defaultModelScale.y * ratio, defaultModelScale.z);
            }
        }
    }

    private void ApplyStand()
    {
        if (_controller.height != defaultHeight)
        {
            // Lifts the controller slightly before it grows, so the taller capsule does not start
            // out overlapping the floor.
            _controller.Move(Vector3.up * 0.1f);
            _controller.height = defaultHeight;
            _controller.center = defaultCenter;
            targetCamHeight = defaultCamHeight;

            _fpsController.MoveSpeed = defaultMoveSpeed;
            _fpsController.SprintSpeed = defaultSprintSpeed;

            if (playerModel != null)
            {
                playerModel.localScale = defaultModelScale;
            }
        }
    }

    private void HandleCameraPosition()
    {
        if (_cameraTarget != null)
        {
            Vector3 currentPos = _cameraTarget.transform.localPosition;
            // The lerp factor depends on frame rate. Example: 10 × 0.016 moves about 16% of the
            // remaining gap each frame.
            float newY = Mathf.Lerp(currentPos.y, targetCamHeight, Time.deltaTime * cameraSmoothTime);
            _cameraTarget.transform.localPosition = new Vector3(currentPos.x, newY, currentPos.z);
        }
    }

    /// <summary>
    /// Casts a small sphere upward to detect if we are against a ceiling or slant (walls).
    /// If it detects anything, we MUST stay crouched to prevent clipping.
    /// </summary>
    private bool CheckRoof()
    {
        // Starts the cast 0.2 below the crouched top. Example: with heights 1.8 and 0.9, it starts
        // at 0.7 and sweeps 0.7, reaching 1.4.
        Vector3 rayOrigin = transform.position + Vector3.up * (crouchHeight - 0.2f);
        
        // Calculate exactly how far back up we need to test
        float checkDistance = defaultHeight - crouchHeight - 0.2f;
        
        // Sphere radius matching controller width (slightly reduced to prevent edge-snagging)
        float castRadius = _controller.radius * 0.85f;

        RaycastHit hit;
        if (Physics.SphereCast(rayOrigin, castRadius, Vector3.up, out hit, checkDistance, ceilingLayerMask, QueryTriggerInteraction.Ignore))
        {
            // Check if the thing we hit is part of the player model itself (safety check)
            if (hit.collider.gameObject != this.gameObject)
            {
                return true; // There is a ceiling there! Stay crouched.
            }
        }
        return false; // Path is clear, allowed to stand up.
    }
}
