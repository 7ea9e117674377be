/*
 * Keeps one persistent set of up to four looping ambient AudioSources alive across scene loads and
 * controls their volumes. Awake either destroys a duplicate manager or configures and starts each
 * assigned source. FadeToMix runs at most one fade coroutine at a time. Starting a new fade stops
 * the running one, so the new fade begins from whatever volumes were reached. Every method skips
 * sources that are not assigned.
 */
using UnityEngine;
using System.Collections;

public class BackgroundMusicManager : MonoBehaviour
{
    public static BackgroundMusicManager Instance { get; private set; }

    [Header("Ambient Sources")]
    public AudioSource source1;
    public AudioSource source2;
    public AudioSource source3;
    public AudioSource source4;

    private Coroutine _fadeCoroutine;

    private void Awake()
    {
        // A second manager destroys its own GameObject and returns before touching any sources, so
        // the first manager's sources keep playing undisturbed.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        SetupSource(source1);
        SetupSource(source2);
        SetupSource(source3);
        SetupSource(source4);
    }

    private void SetupSource(AudioSource source)
    {
        if (source != null)
        {
            source.loop = true;
            source.playOnAwake = true;
            // ignoreListenerPause keeps these sources audible while AudioListener.pause is set.
            source.ignoreListenerPause = true;
            if (!source.isPlaying) source.Play();
        }
    }

    public void SetAmbientMix(float vol1, float vol2, float vol3, float vol4)
    {
        if (source1) source1.volume = vol1;
        if (source2) source2.volume = vol2;
        if (source3) source3.volume = vol3;
        if (source4) source4.volume = vol4;
    }

    public void FadeOutAll(float duration)
    {
        FadeToMix(0f, 0f, 0f, 0f, duration);
    }

    public void FadeInAll(float duration, float targetVolume = 1f)
    {
        FadeToMix(targetVolume, targetVolume, targetVolume, targetVolume, duration);
    }

    /// <summary>
    /// The four target volumes are applied in order to source1 through source4, whatever the
    /// parameter names suggest.
    /// </summary>
    public void FadeToMix(float pauseVolume, float woodsMusicVolume, float institutionMusicVolume, float pauseMenuMusicVolume, float transitionDuration)
    {
        // Stopping the previous fade prevents two coroutines from writing volumes on the same
        // frame.
        if (_fadeCoroutine != null) StopCoroutine(_fadeCoroutine);
        _fadeCoroutine = StartCoroutine(FadeRoutine(pauseVolume, woodsMusicVolume, institutionMusicVolume, pauseMenuMusicVolume, transitionDuration));
    }

    private IEnumerator FadeRoutine(float t1, float t2, float t3, float t4, float duration)
    {
        float s1 = source1 ? source1.volume : 0f;
        float s2 = source2 ? source2.volume : 0f;
        float s3 = source3 ? source3.volume : 0f;
        float s4 = source4 ? source4.volume : 0f;

        float elapsed = 0f;

        // If the duration is zero or negative, the loop is skipped and the final SetAmbientMix
        // applies the targets at once.
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // With duration 2 and elapsed 1, t is 0.5 and each volume is halfway. t can pass 1 on
            // the last frame, but Mathf.Lerp clamps it.
            float t = elapsed / duration;

            if (source1) source1.volume = Mathf.Lerp(s1, t1, t);
            if (source2) source2.volume = Mathf.Lerp(s2, t2, t);
            if (source3) source3.volume = Mathf.Lerp(s3, t3, t);
            if (source4) source4.volume = Mathf.Lerp(s4, t4, t);

            yield return null;
        }

        // Pins each volume exactly to its target after the loop.
        SetAmbientMix(t1, t2, t3, t4);
    }

    public void StopAllAmbient()
    {
        if (source1) source1.Stop();
        if (source2) source2.Stop();
        if (source3) source3.Stop();
        if (source4) source4.Stop();
    }
}
