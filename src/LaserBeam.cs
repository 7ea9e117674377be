using UnityEngine;

public class LaserBeam : MonoBehaviour
{
    public float beamWidth = 0.2f;
    public float maxRange = 50f;

    [Header("Settings")]
    public Transform beamVisualChild; // Drag your Cube child here
    
    private CapsuleCollider beamTrigger;

    void Start()
    {
        // Get reference instead of trying to create/parent it at runtime
        beamTrigger = beamVisualChild.GetComponent<CapsuleCollider>();
    }

    /// <summary>
    /// Each frame, stretches the beam between the nearest surfaces above and below. Any side that
    /// hits nothing extends to maxRange.
    /// </summary>
    void Update()
    {
        // 1. Determine Ceiling Distance (default to max if we hit nothing)
        float distUp = maxRange;
        if (Physics.Raycast(transform.position, transform.up, out RaycastHit hitUp, maxRange))
        {
            distUp = hitUp.distance;
        }

        // 2. Determine Floor Distance (default to max if we hit nothing)
        float distDown = maxRange;
        if (Physics.Raycast(transform.position, -transform.up, out RaycastHit hitDown, maxRange))
        {
            distDown = hitDown.distance;
        }

        // 3. Calculate Total Length and Midpoint
        float totalLength = distUp + distDown;
        
        // This offsets the centre toward the longer side. Example: up 3 and down 1 puts the
        // midpoint at +1.
        float localMidpoint = (distUp - distDown) / 2f;

        beamVisualChild.localPosition = new Vector3(0, localMidpoint, 0);
        // Halving the length assumes the child mesh is 2 units tall. The collider is fixed at
        // height 2 so that the scale sizes it.
        beamVisualChild.localScale = new Vector3(beamWidth, totalLength / 2f, beamWidth);

        // Because it's already an Up-axis capsule from the prefab, we only need to 
        // ensure the transform (scale/position) is correct, not the specific collider fields.
        
        // Sync the collider's internal settings to match the scale:
        beamTrigger.center = Vector3.zero;
        beamTrigger.height = 2f; 
        beamTrigger.radius = 0.5f;
  
    }
}
