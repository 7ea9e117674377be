/*
 * When canPush is set, every CharacterController collision goes to PushRigidBodies, which gives a
 * horizontal impulse scaled by strength to non-kinematic rigidbodies on pushLayers.
 */
using UnityEngine;

public class BasicRigidBodyPush : MonoBehaviour
{
    public LayerMask pushLayers;
    public bool canPush;
    [Range(0.5f, 5f)] public float strength = 1.1f;

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (canPush) PushRigidBodies(hit);
    }

    // Simple push implementation
    private void PushRigidBodies(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;
        if (body == null || body.isKinematic) return;

        // Check layer mask
        int bodyLayerMask = 1 << body.gameObject.layer;
        if ((bodyLayerMask & pushLayers.value) == 0) return;

        // Skips hits whose move direction has y below -0.3, so downward moves onto a body push
        // nothing.
        if (hit.moveDirection.y < -0.3f) return;

        // Calculate push direction (horizontal)
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        body.AddForce(pushDir * strength, ForceMode.Impulse);
    }
}
