/*
 * Scrolls a UI element upward at 40 units per second and puts it back at its cached starting
 * anchored position each time it is enabled.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    float scroll_speed = 40f;
    RectTransform rectTransform;
    Vector2 start_pos;

    void Awake() {
        rectTransform = GetComponent<RectTransform>();
        start_pos = rectTransform.anchoredPosition;
    }

    void OnEnable() {
        rectTransform.anchoredPosition = start_pos;
    }


    void Update()
    {
        rectTransform.anchoredPosition += new Vector2(0, scroll_speed * Time.deltaTime);
    }
}
