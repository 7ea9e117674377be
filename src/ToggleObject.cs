/*
 * An Interactable that flips each target's active state and the animator's toggle on every
 * interaction. With autoRevert on, it restores the active states captured in Awake after
 * revertDelay. Every interaction restarts that revert timer.
 */
using UnityEngine;
using System.Collections;

public class ToggleObject : Interactable
{
    [Header("References")]
    [SerializeField] private Animator anim;
    
    [Header("Targets")]
    [SerializeField] private GameObject[] targets;

    [Header("Auto Revert Settings")]
    [SerializeField] private bool autoRevert = false;
    [SerializeField] private float revertDelay = 3f;

    private bool isToggled = false;

    // Stores the initial active/inactive state of each target
    private bool[] initialStates;

    private Coroutine revertCoroutine;

    protected void Awake()
    {
        if (targets != null && targets.Length > 0)
        {
            // The snapshot is taken once in Awake, and null entries stay false.
            initialStates = new bool[targets.Length];
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i] != null)
                    initialStates[i] = targets[i].activeSelf;
            }
        }
    }

    protected override void OnInteract()
    {
        PerformToggle();

        if (autoRevert)
        {
            if (revertCoroutine != null)
                StopCoroutine(revertCoroutine);

            // Restarting the coroutine resets the delay. With a delay of 3, interactions at 0 s
            // and 2 s revert only at 5 s.
            revertCoroutine = StartCoroutine(RevertAfterDelay());
        }
    }

    private void PerformToggle()
    {
        isToggled = !isToggled;

        if (anim != null)
        {
            anim.SetTrigger("doToggle");
            // is_closed is always the inverse of isToggled.
            anim.SetBool("is_closed", !isToggled);
        }

        foreach (GameObject target in targets)
        {
            if (target == null) continue;

            // Each target flips relative to its current state, so two interactions bring it back
            // to where it started.
            target.SetActive(!target.activeSelf);
        }
    }

    private IEnumerator RevertAfterDelay()
    {
        yield return new WaitForSeconds(revertDelay);

        // Revert toggle state
        isToggled = false;

        if (anim != null)
        {
            anim.SetTrigger("doToggle");
            anim.SetBool("is_closed", true);
        }

        // Restore original object states
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i] != null)
                targets[i].SetActive(initialStates[i]);
        }

        revertCoroutine = null;
    }
}
