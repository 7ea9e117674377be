/*
 * Swaps two frame objects as the pointer enters and leaves a UI element: entering shows the hover
 * frame, while leaving, starting or being disabled shows the default one. Unassigned frames are
 * skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHoverSwap : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Visual Frames")]
    public GameObject defaultFrame;
    public GameObject hoverFrame;

    void Start()
    {
        // Ensure correct state on startup
        ResetVisuals();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (defaultFrame != null) defaultFrame.SetActive(false);
        if (hoverFrame != null) hoverFrame.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ResetVisuals();
    }

    private void ResetVisuals()
    {
        if (defaultFrame != null) defaultFrame.SetActive(true);
        if (hoverFrame != null) hoverFrame.SetActive(false);
    }
    
    /// <summary>
    /// Start runs only once, so this reset is what gives a re-enabled element its default look.
    /// </summary>
    private void OnDisable()
    {
        ResetVisuals();
    }
}
