/*
 * Plays one SoundDataAsset as a looping clip on a given AudioSource and fades it out on request.
 * PlayLoopSound activates this object, cancels any fade still running, and plays the only clip or
 * a random one. StopLoopSound lowers the volume to 0 over 0.3 seconds with LeanTween, then stops
 * the source and deactivates the object. OnDisable cancels a pending fade so its callbacks do not
 * run later.
 */
using System;
using UnityEngine;
public class LoopSoundController : MonoBehaviour
{
    AudioSource _audioSource;
    LTDescr _refLeanTween;
    public void PlayLoopSound(SoundDataAsset soundDataAsset, AudioSource source)
    {
        gameObject.SetActive(true);
        if (_refLeanTween != null)
        {
            LeanTween.cancel(this.gameObject);
            _refLeanTween = null;
        }

        _audioSource = source;
        if (soundDataAsset.audioClips.Length == 1)
        {
            source.clip = soundDataAsset.audioClips[0];
            source.loop = true;
            source.Play();
        }
        else
        {
            // Integer Random.Range excludes the upper bound, so 3 clips give index 0, 1 or 2.
            AudioClip clip = soundDataAsset.audioClips[UnityEngine.Random.Range(0, soundDataAsset.audioClips.Length)];

            if (clip == null)
            {
                Debug.Log(clip + "의 오디오 클립이 존재하지 않습니다.");
            }
            else
            {
                source.clip = clip;
                source.loop = true;
                source.Play();
            }
        }
    }

    public void StopLoopSound()
    {
        if (_audioSource == null)
            return;

        if (_audioSource.loop)
            _audioSource.loop = false;

        _refLeanTween = LeanTween.value(this.gameObject, _audioSource.volume, 0, 0.3f).setOnUpdate((float val) => {
            _audioSource.volume = val;
        }).setOnComplete(() =>
        {
            _audioSource.Stop(); gameObject.SetActive(false); _refLeanTween = null;
        });
    }

    void OnDisable()
    {
        if (_refLeanTween != null)
        {
            LeanTween.cancel(this.gameObject);
            _refLeanTween = null;
        }
    }
}
