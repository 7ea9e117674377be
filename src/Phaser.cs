using UnityEngine;

/// <summary>
/// Phasing for the CharacterController player: while the right mouse button is held, the Player
/// and Phasable layers ignore each other and the phasing effect shows.
/// </summary>
public class Phaser : MonoBehaviour
{
    [SerializeField] private UnityEngine.Rendering.Universal.ScriptableRendererFeature phasingFeature;

    public bool IsPhasing { get; private set; }

    void Update()
    {
        int playerLayer = LayerMask.NameToLayer("Player");
        int phasableLayer = LayerMask.NameToLayer("Phasable");

        if (Input.GetMouseButtonDown(1))
        {
            Physics.IgnoreLayerCollision(playerLayer, phasableLayer, true);
            phasingFeature.SetActive(true);
            IsPhasing = true;
        }

        if (Input.GetMouseButtonUp(1))
        {
            Physics.IgnoreLayerCollision(playerLayer, phasableLayer, false);
            phasingFeature.SetActive(false);
            IsPhasing = false;
        }
    }
}
