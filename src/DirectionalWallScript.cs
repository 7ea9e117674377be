/*
 * Lets the player pass through a wall while their Phaser reports phasing. The trigger volume picks
 * from the player's side whether to turn off the solid collider, and Update turns it back on once
 * the player is clear. When wallLayer is 10 or 11, the player is also pushed out each frame after
 * phasing ends.
 */
using UnityEngine;

public class DirectionalWallScript : MonoBehaviour
{
    [Header("Settings")]
    public PhaseDirection allowedSide;
    
    public int wallLayer = 7;

    [SerializeField] private float verticalThreshold = 0.5f;
    [SerializeField] private float pushForceUP = 5f;
    [SerializeField] private float pushForceDown = 5f;
    [SerializeField] private BoxCollider solidMeshCollider;

    public enum PhaseDirection { Above, Below, Both }

    private Phaser _activePhaser;
    private Collider _playerCollider;
    private bool _isGhosted = false;
    public bool IsGhosted => _isGhosted;

    private void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        if (_playerCollider == null) _playerCollider = other;
        if (_activePhaser == null)
            _activePhaser = other.GetComponentInParent<Phaser>();

        if (_isGhosted) return;
        if (!_activePhaser.IsPhasing) return;

        Vector3 dirToPlayer = (other.bounds.center - transform.position).normalized;
        // The dot of the wall's up axis with the unit direction to the player's bounds centre runs
        // from -1 (straight below) to 1 (straight above). A player level with the wall gives about
        // 0, which is under the 0.5 threshold, so the wall ghosts for any allowedSide.
        float dot = Vector3.Dot(transform.up, dirToPlayer);

        bool isHorizontal = Mathf.Abs(dot) < verticalThreshold;
        bool isAbove = dot > 0;

        if (isHorizontal || allowedSide == PhaseDirection.Both ||
            (allowedSide == PhaseDirection.Above && isAbove) ||
            (allowedSide == PhaseDirection.Below && !isAbove))
        {
            StartGhosting();
        }
    }

    private void Update()
    {
        if (!_isGhosted || _activePhaser == null) return;

        if (_activePhaser.IsPhasing)
        {
            // While phasing goes on, the collider returns only after the player's bounds stop
            // overlapping this object's box, so it is not restored around them.
            if (!IsPlayerPhysicallyInsideTrigger())
                StopGhosting("Left while phasing");
            return;
        }

        // Interactable wall layers push the player out once phasing has stopped
        if (wallLayer == 10 || wallLayer == 11)
        {
            EjectPlayer();
        }

        // After phasing stops, the solid collider stays off until the bounds separate, and any
        // ejection repeats each frame meanwhile.
        if (!IsPlayerInsideSolidMesh())
            StopGhosting("Ejection complete");
    }

    private void EjectPlayer()
    {
        // Above pushes along -up with pushForceDown, Below pushes along up with pushForceUP, and
        // Both pushes along up with pushForceDown. The step is force times deltaTime, so 5 at 60
        // frames per second is about 0.083 units a frame.
        Vector3 pushDir = transform.up;
        bool useUpForce = false;
        if (allowedSide == PhaseDirection.Above)
        {
            pushDir = -transform.up;
        }
        else if (allowedSide == PhaseDirection.Below)
        {
            pushDir = transform.up;
            useUpForce = true;
        }

        CharacterController cc = _activePhaser.GetComponent<CharacterController>();
        float pushForce = useUpForce ? pushForceUP : pushForceDown;
        if (cc != null && pushForce != 0f)
            cc.Move(pushDir * pushForce * Time.deltaTime);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && _isGhosted && !IsPlayerInsideSolidMesh())
        {
            StopGhosting("Exited trigger");
        }
    }

    private void StartGhosting()
    {
        _isGhosted = true;
        solidMeshCollider.enabled = false;
    }

    private void StopGhosting(string reason)
    {
        _isGhosted = false;
        solidMeshCollider.enabled = true;
    }

    private bool IsPlayerInsideSolidMesh()
    {
        if (_playerCollider == null || solidMeshCollider == null) return false;
        return GetComponent<BoxCollider>().bounds.Intersects(_playerCollider.bounds);
    }

    private bool IsPlayerPhysicallyInsideTrigger()
    {
        return GetComponent<BoxCollider>().bounds.Intersects(_playerCollider.bounds);
    }
}
