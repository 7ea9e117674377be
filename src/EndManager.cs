/*
 * Plays the ending as one coroutine. It disables player control and the pause system, lowers the
 * music, crossfades a heartbeat into buzzing, flashes the fade image, and teleports the player to
 * the bed behind a black screen. It then fades in, fades out again, shows the game-over panel,
 * deletes the saved position keys and loads the menu scene. Each call to StartEndSequence starts
 * its own separate routine. Fade drives the fade image's alpha for every screen transition.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class EndManager : MonoBehaviour
{
    [Header("UI")]
    public Image fadeImage;
    public GameObject gameOverPanel;
    public GameObject pauseSystem;

    [Header("Player & Animation")]
    public MonoBehaviour playerController;
    public Animator animator;
    public string walkAndFallAnimation = "WalkAndFall";
    public string turnInBedAnimation = "TurnInBed";

    [Header("Teleport")]
    public Transform bedPosition;

    [Header("Settings")]
    public string menuSceneName = "MainMenu";
    public float thudDelay = 14f;
    public float audioFadeDuration = 5f;

    [Header("Audio")]
    public AudioSource footstepsAudio;
    public AudioSource doorCloseAudio;
    public AudioSource thudAudio;
    public AudioSource buzzingAudio;
    public AudioSource heartbeatAudio;

    public void StartEndSequence()
    {
        StartCoroutine(EndSequenceRoutine());
    }

    private IEnumerator EndSequenceRoutine()
    {
        playerController.enabled = false;
        pauseSystem.SetActive(false);

        // The arguments set source1 through source4 of the music manager, in order, over 2
        // seconds.
        BackgroundMusicManager.Instance.FadeToMix(0f, 0.01f, 0.1f, 0.1f, 2f);

        animator.enabled = true;
        animator.Play(walkAndFallAnimation);

        // FADE HEARTBEAT TO BUZZING
        if (heartbeatAudio != null)
        {
            heartbeatAudio.volume = 1f;
            heartbeatAudio.Play();
        }

        // The crossfade runs only when buzzingAudio is assigned. Without it, the heartbeat starts
        // and is stopped immediately afterwards.
        if (buzzingAudio != null)
        {
            buzzingAudio.volume = 0f;
            buzzingAudio.Play();

            float elapsed = 0f;
            while (elapsed < audioFadeDuration)
            {
                elapsed += Time.deltaTime;
                // t rises from 0 to about 1 over audioFadeDuration. The buzzing volume follows t
                // and the heartbeat follows 1 - t, so their volumes always sum to 1.
                float t = elapsed / audioFadeDuration;

                buzzingAudio.volume = t;
                if (heartbeatAudio != null) heartbeatAudio.volume = 1f - t;

                yield return null;
            }
        }

        if (heartbeatAudio != null) heartbeatAudio.Stop();

        // thudDelay is measured from the start of the crossfade. With the defaults, 14 - 5 leaves
        // 9 more seconds. If the fade is longer than thudDelay, there is no extra wait.
        float waitTime = thudDelay - audioFadeDuration;
        if (waitTime > 0) yield return new WaitForSeconds(waitTime);

        // Goes to black in 0.5 seconds, dips to alpha 0.3 for 0.2 seconds, then returns to black
        // in 0.5 seconds, with the thud landing on the final black.
        yield return StartCoroutine(Fade(0f, 1f, 0.5f));
        yield return StartCoroutine(Fade(1f, 0.3f, 0.2f));
        yield return StartCoroutine(Fade(0.3f, 1f, 0.5f));

        if (thudAudio != null) thudAudio.Play();

        yield return new WaitForSeconds(3f);

        if (buzzingAudio != null) buzzingAudio.Stop();
        if (thudAudio != null) thudAudio.Stop();
        if (footstepsAudio != null) footstepsAudio.Play();

        // The teleport happens while the screen is fully black, so the jump to the bed is hidden.
        playerController.transform.position = bedPosition.position;
        playerController.transform.rotation = bedPosition.rotation;

        yield return new WaitForSeconds(1f);
        animator.Play(turnInBedAnimation);

        yield return StartCoroutine(Fade(1f, 0f, 1.5f));

        yield return new WaitForSeconds(6.5f);

        if (doorCloseAudio != null) doorCloseAudio.Play();
        yield return StartCoroutine(Fade(0f, 1f, 1.5f));

        // The music moves to source1 at 0.5 with the others silent, over 10 seconds, matching the
        // 10-second wait before the scene loads.
        BackgroundMusicManager.Instance.FadeToMix(0.5f, 0f, 0f, 0f, 10f);

        if (gameOverPanel != null) gameOverPanel.SetActive(true);

        yield return new WaitForSeconds(10f);

        // Removes the saved-game flag and position so the finished run leaves no save data behind.
        PlayerPrefs.DeleteKey("HasSaveData");
        PlayerPrefs.DeleteKey("PlayerX");
        PlayerPrefs.DeleteKey("PlayerY");
        PlayerPrefs.DeleteKey("PlayerZ");

        // Frees and shows the cursor so the menu scene can be used with the mouse.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        SceneManager.LoadScene(menuSceneName);
    }

    private IEnumerator Fade(float startAlpha, float endAlpha, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // Mathf.Lerp clamps the ratio, so an overshooting last frame still yields endAlpha.
            // Only alpha changes; the image's RGB is kept.
            float alpha = Mathf.Lerp(startAlpha, endAlpha, elapsed / duration);
            Color c = fadeImage.color;
            c.a = alpha;
            fadeImage.color = c;
            yield return null;
        }
        // Also covers a duration of zero or less, where the loop never runs.
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, endAlpha);
    }
}
