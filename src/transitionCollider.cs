using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades to black and then loads TransitionToScene when the player enters the trigger.
/// </summary>
public class transitionCollider : MonoBehaviour
{
    [SerializeField] private string TransitionToScene;
    private bool isTransitioning = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !isTransitioning)
        {
            // Only the first entry fades and loads; re-entering during the fade starts nothing.
            isTransitioning = true;
            StartCoroutine(TransitionAndLoad());
        }
    }

    /// <summary>
    /// Requires a SimpleFader on this object. The scene loads only after its fade coroutine
    /// finishes.
    /// </summary>
    private IEnumerator TransitionAndLoad()
    {
        // Fade to black
        yield return GetComponent<SimpleFader>().FadeToBlackRoutine();

        // Load next scene
        SceneManager.LoadScene(TransitionToScene);
    }
}
