/*
 * Asset holding an ordered list of wall states, each pairing a name, a layer number and a color;
 * callers step through the list cyclically and look states up by layer.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WallCycleConfig", menuName = "Wall Cycle Config")]
public class WallCycleConfig : ScriptableObject
{
    [System.Serializable]
    public struct WallState
    {
        public string name;
        public int layer;
        public Color color;
    }

    public WallState[] states;

    public int GetNextIndex(int currentIndex)
    {
        // Wraps to 0 after the last state: with 3 states, index 2 gives 0.
        return (currentIndex + 1) % states.Length;
    }

    public Color GetColorByLayer(int layer, Color defaultColor)
    {
        foreach (var state in states)
        {
            if (state.layer == layer) return state.color;
        }
        return defaultColor;
    }

    public bool HitPhasableOrMaterialWall(int layerNumber){
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].layer == layerNumber) return true;
        }
        return false;
    }
}
