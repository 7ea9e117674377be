using UnityEngine;
using System.Collections; 
using TMPro;

public class KeypadManager : MonoBehaviour
{
    /// <summary>
    /// lengthOfCorrectCode is set separately; if it is shorter than correctCode, the code can never
    /// be entered in full.
    /// </summary>
    [SerializeField] private string correctCode = "729";
    private string inputCode = "";
    [SerializeField] private int lengthOfCorrectCode;
    
    // Text that displays on the Keypad UI
    [SerializeField] private TextMeshPro displayText;

    // Handles the logic to unlock the door, when the door clicks open
    [SerializeField] private DoorController escapeDoor;

    // Original colors restored after a failed attempt
    [Header("Default Colors")]
    private Color originalFaceColor;
    private Color originalGlowColor;

    private Coroutine _blinkCoroutine;

    [Header("Blink Settings")]
    [SerializeField] private float blinkInterval = 0.5f;
    private bool _underscoreIsVisible = true;

    [SerializeField] private Camera playerCamera;
    private bool _isBlinking = false;

    private bool isProcessing = false;

    void Awake()
    {
        // 1. Cache the original colors so we never lose them
        originalFaceColor = displayText.color;
        // fontMaterial creates a per-instance copy, so later glow changes affect only this keypad.
        originalGlowColor = displayText.fontMaterial.GetColor(ShaderUtilities.ID_GlowColor);
    }

    private void Start()
    {
        if (playerCamera != null)
        {
            StartCoroutine(VisibilityMathCheckLoop());
        }
        else
        {
            Debug.Log("No camera attached to Numpad");
        }
    }

    // Adds input to correct code string while numbers are not the same length as the correctCode
    public void AddNumber(string number)
    {
        // All input is ignored during an animation. After success it stays locked, because
        // isProcessing is never cleared.
        if (isProcessing) return;

        if (inputCode.Length < lengthOfCorrectCode)
        {
            inputCode += number;
            UpdateDisplay();
        }
    }

    // Makes the keypad display clear again
    public void Clear()
    {
        if (isProcessing) return;

        inputCode = "";
        UpdateDisplay();
    }

    // Submits the code
    public void Enter()
    {
        if (isProcessing) return;

        // Once typing begins, stop waiting
        StopBlinking(); 

        if (inputCode == correctCode)
        {
            escapeDoor.UnlockDoor();
            StartCoroutine(SuccessAnimation());
        }
        else
        {
            StartCoroutine(FailureAnimation());
        }
    }

    private void UpdateDisplay()
    {

        // Logic: The characters you typed + a placeholder dash for every empty slot
        string emptySlots = "";

        // Fills each unfilled slot with an underscore. Only the first empty slot blinks, as the
        // cursor. Example: "72" with length 3 shows "72_".
        for (int i = inputCode.Length; i < lengthOfCorrectCode; i++)
        {
            // If this is the very first empty slot, check visibility
            if (i == inputCode.Length) 
            {
                if (_underscoreIsVisible)
                {
                    // VISIBLE STATE: show the underscore normally
                    emptySlots += "_ ";
                }
                else
                {
                    // INVISIBLE STATE: We use a clear color tag to hide the glyph but keep the space.
                    emptySlots += "<color=#FFFFFF00>_</color> ";
                }
            }
            else
            {
                emptySlots += "_ ";
            }
        }
        
        // Trim fixes the extra space at the end
        displayText.text = inputCode + emptySlots.TrimEnd();
    }

    private IEnumerator SuccessAnimation()
    {
        isProcessing = true;

        // Type out the message letter by letter
        string msg = "CORRECT";
        displayText.text = "";
        foreach (char letter in msg)
        {
            displayText.text += letter;
            yield return new WaitForSeconds(0.1f);
        }

        // Flash Green 3 times
        for (int i = 0; i < 3; i++)
        {
            // Green
            displayText.color = Color.green;
            displayText.fontMaterial.SetColor(ShaderUtilities.ID_GlowColor, Color.green);
            yield return new WaitForSeconds(0.2f);
            
            // Hide
            displayText.color = Color.clear;
            displayText.fontMaterial.SetColor(ShaderUtilities.ID_GlowColor, Color.clear);
            yield return new WaitForSeconds(0.2f);
        }
        
        // End: Solid Green
        displayText.color = Color.green;
        displayText.fontMaterial.SetColor(ShaderUtilities.ID_GlowColor, Color.green);

        // Disabling the component stops Update only. Coroutines and public calls still run.
        this.enabled = false;
    }

    private IEnumerator FailureAnimation()
    {
        isProcessing = true;
        // Flash Red
        displayText.text = "WRONG";
        displayText.color = Color.red;
        displayText.fontMaterial.SetColor(ShaderUtilities.ID_GlowColor, Color.red);

        // Flash Red while not on correct code
        for (int i = 0; i < 4; i++)
        {
            // Toggles the text component on and off: four cycles of 0.15 s, 1.2 s in total.
            displayText.enabled = false;
            yield return new WaitForSeconds(0.15f);
            displayText.enabled = true;
            yield return new WaitForSeconds(0.15f);
        }

        // Reset colors
        ResetColors();
        
        // Wipe data
        inputCode = "";
        UpdateDisplay(); // Will show the empty slots
        // isProcessing is cleared only after the reset, so keys pressed mid-animation never land
        // in the cleared input.
        isProcessing = false;
        StartBlinking(); // Resume blinking
    }

    private void ResetColors()
    {
        // Restore original values
        displayText.color = originalFaceColor;
        displayText.fontMaterial.SetColor(ShaderUtilities.ID_GlowColor, originalGlowColor);
    }

    public void StartBlinking()
    {
        // Ensure underscores are visible when blinking starts
        _underscoreIsVisible = true;
        UpdateDisplay();

        // Keeping a single coroutine handle stops repeated calls from stacking blink loops.
        if (_blinkCoroutine == null)
        {
            _blinkCoroutine = StartCoroutine(BlinkSequence());
        }
    }

    public void StopBlinking()
    {
        if (_blinkCoroutine != null)
        {
            StopCoroutine(_blinkCoroutine);
            _blinkCoroutine = null;
        }
    }

    private IEnumerator BlinkSequence()
    {
        while (true)
        {
            yield return new WaitForSeconds(blinkInterval);
            
            _underscoreIsVisible = !_underscoreIsVisible;
            
            UpdateDisplay(); 
        }
    }

    /// <summary>
    /// Every 0.1 s, starts blinking when the keypad enters the viewport and stops it on exit. It is
    /// skipped while an animation runs.
    /// </summary>
    private IEnumerator VisibilityMathCheckLoop()
    {
        while (true) // Runs constantly in the background
        {
            if (playerCamera != null && !isProcessing)
            {
                // Convert this keypad's world position into camera "screen" coordinates from 0 to 1
                Vector3 screenPos = playerCamera.WorldToViewportPoint(transform.position);

                // Check if it is <0-1 on x/y axis (on screen) AND z > 0 (in front of camera)
                bool isInSightFrustum = screenPos.x >= 0f && screenPos.x <= 1f &&
                                        screenPos.y >= 0f && screenPos.y <= 1f &&
                                        screenPos.z > 0f;

                if (isInSightFrustum)
                {
                    // Only start blinking once when it comes into view
                    if (!_isBlinking)
                    {
                        _isBlinking = true;
                        StartBlinking();
                    }
                }
                else
                {
                    _isBlinking = false;
                    StopBlinking();
                    
                    // Make sure it stops on the visible state visually
                    _underscoreIsVisible = true;
                    UpdateDisplay();
                }
            }

            // Wait 0.1s before doing the math check again
            // This takes less resources than a check every frame
            yield return new WaitForSeconds(0.1f); 
        }
    }
}
