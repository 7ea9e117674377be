/*
 * Empty behaviour: its Start and Update methods do nothing.
 */
using UnityEngine;

public class KeypadInteractable : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
