/*
 * Coroutine that fades an exposed AudioMixer parameter to targetVolume over duration seconds, then
 * calls callback(true). The level is read in decibels, interpolated as linear gain each frame, and
 * written back as decibels.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public static class FadeMixerGroup
{
   public static IEnumerator StartFade(AudioMixer audioMixer, string exposedParam, float duration, float targetVolume, Action<bool> callback)
    {
        
        float currentTime = 0;
        float currentVol;
        audioMixer.GetFloat(exposedParam, out currentVol);
        currentVol = Mathf.Pow(10, currentVol / 20);
        // Clamped so Log10 never sees zero; the 0.0001 floor writes back as -80 dB.
        float targetValue = Mathf.Clamp(targetVolume, 0.0001f, 1);
        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            float newVol = Mathf.Lerp(currentVol, targetValue, currentTime / duration);
            audioMixer.SetFloat(exposedParam, Mathf.Log10(newVol) * 20);
            yield return null;
        }
        callback(true);

    }
}
