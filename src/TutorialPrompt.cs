using UnityEngine;
using TMPro;
using System.Collections;

public class TutorialPrompt : MonoBehaviour
{
    [Header("UI Reference Elements")]
    [SerializeField] private TextMeshProUGUI promptText;
    [SerializeField] private CanvasGroup uiCanvasGroup;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            StartCoroutine(ShowAndHideRoutine());
        }
    }

    private IEnumerator ShowAndHideRoutine()
    {
        // 1. Prevent the prompt from looping while the player is standing inside the trigger
        BoxCollider triggerCol = GetComponent<BoxCollider>();
        // Disabling the trigger stops a later entry from starting a second copy of this routine.
        if (triggerCol != null) triggerCol.enabled = false;

        // 2. PAUSE THE GAME & UNLOCK CURSOR
        Time.timeScale = 0f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // PHASE 1: BLOCK 1 (RED)
        promptText.text = "<color=#FF3B30>■ RED Material</color>\\n\r\n<b>Phase:</b> Phasable only from <color=#FF9500>ABOVE</color>.\r\n<b>Effect:</b> Drags you <color=#FF3B30>DOWNWARD</color> if inside.";
        
        yield return StartCoroutine(Fade(0f, 1f));
        yield return null;
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

        // PHASE 2: BLOCK 2 (BLUE)
        promptText.text = "<color=#007AFF>■ BLUE Material</color>\n\n" +
                          "<b>Phase:</b> Phasable only from <color=#FF9500>BELOW</color>.\n" +
                          "<b>Effect:</b> Launches you <color=#007AFF>UPWARD</color> if inside.";
        
        // Wait one frame because the click that closed the red text still reads as down this frame
        // and would skip the blue text at once.
        yield return null; 
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

        // 4. Fade out and UNPAUSE THE GAME
        yield return StartCoroutine(Fade(1f, 0f));

        // UNPAUSE THE GAME & RELOCK CURSOR
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // 5. Cleanup
        this.enabled = false;
        // Destroy also stops this coroutine, so it comes only after time scale and cursor are
        // restored.
        Destroy(gameObject);
    }

    private IEnumerator Fade(float start, float end)
    {
        if (uiCanvasGroup == null) yield break;

        float duration = 0.4f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // CRITICAL: Use unscaledDeltaTime! 
            // timeScale is 0, so normal Time.deltaTime will not work.
            elapsed += Time.unscaledDeltaTime;
            // The ratio can pass 1 on the last frame; Lerp clamps it, and the assignment after the
            // loop sets the exact end value.
            uiCanvasGroup.alpha = Mathf.Lerp(start, end, elapsed / duration);
            yield return null;
        }
        uiCanvasGroup.alpha = end;
    }
}
