/*
 * An Interactable switch that toggles its animator state on each use and applies one change to
 * each target. Laser-tagged targets are turned on or off. Other targets, together with all their
 * children, swap between the Phasable and Unphasable layers. Both layer indices are resolved by
 * name once in Awake, and a missing layer is logged as an error.
 */
using UnityEngine;

public class TriggerSwitchInteractable : Interactable
{
    [Header("References")]
    [SerializeField] private Animator anim;
    
    [Header("Targets")]
    [SerializeField] private GameObject[] targets;
    
    [Header("Switch Settings")]
    [SerializeField] private string phasableLayerName = "Phasable";
    [SerializeField] private string unphasableLayerName = "Unphasable";

    private bool isToggled = false;
    private int phasableLayer;
    private int unphasableLayer;

    protected void Awake()
    {
        phasableLayer = LayerMask.NameToLayer(phasableLayerName);
        unphasableLayer = LayerMask.NameToLayer(unphasableLayerName);

        // NameToLayer returns -1 for a layer name that does not exist.
        if (phasableLayer == -1)
            Debug.LogError($"Layer '{phasableLayerName}' does not exist!", this);

        if (unphasableLayer == -1)
            Debug.LogError($"Layer '{unphasableLayerName}' does not exist!", this);
    }

    protected override void OnInteract()
    {
        isToggled = !isToggled;

        if (anim != null)
        {
            anim.SetTrigger("doToggle");
            anim.SetBool("is_closed", !isToggled);
        }

        foreach (GameObject target in targets)
        {
            if (target == null) continue;

            // The Laser tag takes precedence, so a Laser target's layer is never changed.
            if (target.CompareTag("Laser"))
            {
                target.SetActive(!target.activeSelf);
            }
            else
            {
                ToggleLayerRecursive(target);
            }
        }
    }

    private void ToggleLayerRecursive(GameObject obj)
    {
        // Only the root's layer is checked. A target on any other layer is left untouched, along
        // with its children.
        if (obj.layer == phasableLayer)
        {
            SetLayerRecursively(obj, unphasableLayer);
        }
        else if (obj.layer == unphasableLayer)
        {
            SetLayerRecursively(obj, phasableLayer);
        }
    }

    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        // Every descendant receives the new layer, whatever layer it had before.
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
}
