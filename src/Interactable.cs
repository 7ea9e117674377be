using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base class for interactables: onInteract fires on every use, onFirstInteract fires once per
/// instance, and OnInteract runs after both.
/// </summary>
public abstract class Interactable : MonoBehaviour
{
    [Header("Base Events")]
    [SerializeField] protected UnityEvent onInteract;
    [SerializeField] protected UnityEvent onFirstInteract;

    protected bool hasBeenUsed = false;

    // The method PlayerController calls when you press the key
    public virtual void Interact()
    {
        // 1. Trigger standard UnityEvents
        onInteract?.Invoke();
        
        // hasBeenUsed is never reset here, so onFirstInteract fires only once in the object's
        // lifetime.
        if (!hasBeenUsed)
        {
            hasBeenUsed = true;
            onFirstInteract?.Invoke();
        }

        // 2. Trigger special snowflake events (like sound)
        OnInteract();
    }

    // Force all children (Button, Door) to have their own logic
    protected abstract void OnInteract();
}
