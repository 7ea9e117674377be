/*
 * Moves the object back and forth along its forward axis around its starting position. A sine wave
 * of time drives the motion, and separate distances scale the forward and backward swings.
 */
using UnityEngine;

public class BackAndForth : MonoBehaviour
{
    private Vector3 startPosition;
    
    [Header("Distance Settings")]
    [Tooltip("How far to move in the Forward (Local Z) direction")]
    public float distanceForward = 5f;
    [Tooltip("How far to move in the Backward direction")]
    public float distanceBackwards = 3f;
    
    public float speed = 1f;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        float sinValue = Mathf.Sin(Time.time * speed);
        float offset;

        // The positive half of the sine uses distanceForward and the negative half uses
        // distanceBackwards. For example, sin = -1 with distanceBackwards 3 gives an offset of -3,
        // which puts the object three units behind its start.
        if (sinValue >= 0)
        {
            offset = sinValue * distanceForward;
        }
        else
        {
            offset = sinValue * distanceBackwards;
        }

        transform.position = startPosition + (transform.forward * offset);
    }
}
