using UnityEngine;

/// <summary>
/// ExecuteInEditMode together with OnValidate lets changes in the Inspector show up without
/// entering Play mode.
/// </summary>
[ExecuteInEditMode] // This allows the script to run in the Unity Editor
public class IndividualTiling : MonoBehaviour
{
    public Vector2 tiling = new Vector2(1f, 1f);
    public Vector2 offset = new Vector2(0f, 0f);

    private Renderer rend;
    private MaterialPropertyBlock block;

    // This method is called whenever you change values in the Inspector
    void OnValidate()
    {
        UpdateTiling();
    }

    void Start()
    {
        UpdateTiling();
    }

    void UpdateTiling()
    {
        // Using a property block sets tiling per renderer, so the shared material asset is not
        // modified.
        if (rend == null) rend = GetComponent<Renderer>();
        if (block == null) block = new MaterialPropertyBlock();

        rend.GetPropertyBlock(block);
        
        // "_BaseMap_ST" is the standard shader property for Texture Scale and Translation
        block.SetVector("_BaseMap_ST", new Vector4(tiling.x, tiling.y, offset.x, offset.y));
        
        rend.SetPropertyBlock(block);
    }
}
