/*
 * Runs the opening sequence for a new game, and otherwise hands control straight to the player
 * with the panels hidden and the screen clear. The intro first disables player control and the
 * pause system. It then holds a black screen with the story panel for the length of the footsteps
 * clip and the name panel for the length of the door clip. Next it fades in on the bed, fades out
 * again, starts the siren, flashes three times and fades in for the get-up animation. Finally it
 * restores control. All three fade helpers write the image alpha through SetFadeAlpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class IntroManager : MonoBehaviour
{
    [Header("UI")]
    public GameObject storyPanel;
    public GameObject namePanel;
    public Image fadeImage;

    [Header("Player + Pause System")]
    public Animator animator;
    public MonoBehaviour playerController;
    public GameObject pauseSystem;

    [Header("Animations")]
    public string turnInBedAnimation = "TurnInBed";
    public string getUpAnimation = "GetUp";

    [Header("Timings")]
    public float storyDuration = 15f;
    public float nameDuration = 3f;
    public float sleepBlackScreenDuration = 2f;
    public float fadeDuration = 1.5f;

    [Header("Audio")]
    public AudioSource footstepsAudio;
    public AudioSource sirenAudio;
    public AudioSource doorCloseAudio;

    private void Start()
    {
        // MainMenu.isNewGame chooses the path. When it is false, the intro is skipped and the
        // state the intro would leave behind is set at once.
        if (MainMenu.isNewGame)
        {
            StartCoroutine(IntroSequence());
        }
        else
        {
            playerController.enabled = true;
            pauseSystem.SetActive(true);
            animator.enabled = false;
            storyPanel.SetActive(false);
            namePanel.SetActive(false);
            
            SetFadeAlpha(0f); 
        }
    }

    private IEnumerator IntroSequence()
    {
        playerController.enabled = false;
        pauseSystem.SetActive(false);
        animator.enabled = true;

        // The arguments go to source1 through source4 of the music manager, in order, over 2
        // seconds.
        BackgroundMusicManager.Instance.FadeToMix(0f, 0.01f, 0.1f, 0.1f, 2f);

        SetFadeAlpha(1f);
        storyPanel.SetActive(true);

        if (footstepsAudio != null) footstepsAudio.Play();

        // The story panel stays up for exactly the length of the footsteps clip.
        yield return new WaitForSeconds(footstepsAudio.clip.length);

        storyPanel.SetActive(false);
        namePanel.SetActive(true);

        if (doorCloseAudio != null) doorCloseAudio.Play();

        // The name panel stays up for the length of the door-close clip.
        yield return new WaitForSeconds(doorCloseAudio.clip.length);
        if (doorCloseAudio != null) doorCloseAudio.Stop();

        namePanel.SetActive(false);

        animator.Play(turnInBedAnimation);

        yield return StartCoroutine(FadeFromBlack());

        // The bed view is shown for 5 seconds before the screen goes black again.
        yield return new WaitForSeconds(5f);

        yield return StartCoroutine(FadeToBlack());

        if (footstepsAudio != null) footstepsAudio.Stop();

        yield return new WaitForSeconds(1f);
        if (sirenAudio != null) sirenAudio.Play();

        yield return new WaitForSeconds(1.5f);

        // Each flash takes 0.5 seconds, so three flashes with two 0.15-second gaps take about 1.8
        // seconds of flicker on a black screen.
        yield return StartCoroutine(FadeFlash());
        yield return new WaitForSeconds(0.15f);
        yield return StartCoroutine(FadeFlash());
        yield return new WaitForSeconds(0.15f);
        yield return StartCoroutine(FadeFlash());

        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(FadeFromBlack());

        // Settles the music into the gameplay mix over 4 seconds while the player gets up.
        BackgroundMusicManager.Instance.FadeToMix(0.15f, 0.02f, 0.08f, 0.1f, 4f);

        animator.Play(getUpAnimation);
        yield return new WaitForSeconds(10f);

        if (sirenAudio != null) sirenAudio.Stop();

        // The animator is disabled only after the 10-second get-up wait, and then the player
        // regains control.
        animator.enabled = false;
        playerController.enabled = true;
        pauseSystem.SetActive(true);
    }

    private IEnumerator FadeToBlack()
    {
        float t = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            float alpha = t / fadeDuration;
            SetFadeAlpha(alpha);
            yield return null;
        }

        SetFadeAlpha(1f);
    }

    private IEnumerator FadeFromBlack()
    {
        float t = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            float alpha = 1f - (t / fadeDuration);
            SetFadeAlpha(alpha);
            yield return null;
        }

        SetFadeAlpha(0f);
    }

    private IEnumerator FadeFlash()
    {
        float t = 0f;
        float flashDuration = 0.25f;

        while (t < flashDuration)
        {
            t += Time.deltaTime;
            // Mathf.Lerp clamps its ratio, so the last frame of each half lands exactly on 0.4 and
            // then on 1. The flash therefore ends fully black without a final pin.
            float alpha = Mathf.Lerp(1f, 0.4f, t / flashDuration);
            SetFadeAlpha(alpha);
            yield return null;
        }

        t = 0f;
        while (t < flashDuration)
        {
            t += Time.deltaTime;
            float alpha = Mathf.Lerp(0.4f, 1f, t / flashDuration);
            SetFadeAlpha(alpha);
            yield return null;
        }
    }

    /// <summary>
    /// Changes only the alpha and keeps the image's RGB color.
    /// </summary>
    private void SetFadeAlpha(float alpha)
    {
        Color c = fadeImage.color;
        c.a = alpha;
        fadeImage.color = c;
    }
}
