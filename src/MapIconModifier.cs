/*
 * When a collider tagged Player enters this trigger, activates every object in posterIcons and
 * then disables this component.
 */
using UnityEngine;

public class MapIconModifier : MonoBehaviour
{
    [SerializeField] private GameObject[] posterIcons;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
            MakePostersVisible();
    }
    void MakePostersVisible()
    {
        foreach (GameObject poster in posterIcons)
        {
            poster.SetActive(true);
            
        }
        enabled = false;
    }
}
