using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Gets audio source attached to the gameobject
    /// </summary>
    /// <returns>AudioSource component</returns>
    private AudioSource GetAudioSource()
    {
        return gameObject.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Sets the audio sources volume to its max volume
    /// </summary>
    public void SetMaximumVolume()
    {
        GetAudioSource().volume = 0.75f;
    }

    /// <summary>
    /// Fades out the sudio source volume down to zero.
    /// </summary>
    /// <param name="FadeTime"> How long the fade should take</param>
    /// <returns></returns>
    public IEnumerator FadeOut(float FadeTime)
    {
        AudioSource audioSource = GetAudioSource();

        // The fade steps down linearly from whatever volume was set, so it always takes about
        // FadeTime seconds regardless of the starting level.
        float startVolume = audioSource.volume;

        while (audioSource.volume > 0)
        {
            // A FadeTime of zero divides by zero here; the loop ends once the volume reaches zero.
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }
        // The last step can overshoot below zero, so the volume is pinned to exactly zero.
        audioSource.volume = 0f;
    }

    /// <summary>
    /// Fades in the sudio source volume up to its original volume config.
    /// </summary>
    /// <param name="FadeTime"> How long the fade should take</param>
    /// <returns></returns>
    public IEnumerator FadeIn (float FadeTime)
    {
        AudioSource audioSource = GetAudioSource();

        // Each second adds 0.75 / FadeTime, so reaching 0.75 takes FadeTime seconds.
        float maxVolume = 0.75f;

        audioSource.volume = 0;
        
        while (audioSource.volume < 0.75)
        {
            audioSource.volume += maxVolume * (Time.deltaTime / FadeTime);

            yield return null;
        }

        // The loop stops at or just past 0.75, so the volume is pinned to the same maximum that
        // SetMaximumVolume uses.
        audioSource.volume = 0.75f;
    }
}
