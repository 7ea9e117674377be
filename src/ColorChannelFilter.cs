/*
 * Sets the global shader color _ChannelMask to maskColor while a Player-tagged collider with a
 * Phaser that reports IsPhasing stays inside this trigger. It resets the mask to white when that
 * player is not phasing, when the component awakes or is disabled, and when any collider exits.
 */
using UnityEngine;

public class ColorChannelFilter : MonoBehaviour
{
    [Header("Filter Settings")]
    [SerializeField] private Color maskColor;

    private static readonly int MaskProperty = Shader.PropertyToID("_ChannelMask");

    private void Awake()
    {
        ResetMask();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Phaser player = other.GetComponent<Phaser>();

            if (player != null && player.IsPhasing)
            {
                Shader.SetGlobalColor(MaskProperty, maskColor);
            }
            else
            {
                ResetMask();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Any collider leaving resets the mask, not only the player.
        ResetMask();
    }

    private void ResetMask()
    {
        Shader.SetGlobalColor(MaskProperty, Color.white);
    }

    private void OnDisable()
    {
        ResetMask();
    }
}
