/*
 * Plays game audio through one persistent singleton: background music on a single source, one-shot
 * effects, and named looping sources. Music changes are made by fading a "BGM" parameter on the
 * music source's mixer. The reference to the running fade is kept, so each new fade first cancels
 * the previous one. Sound assets are loaded by name from Resources and kept in a static cache.
 * One-shot effects are limited per clip name, so quick repeats get quieter and are dropped past a
 * cap. Looping sources are kept per asset name and reused until they are destroyed or forgotten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake sets this and keeps it. Later copies destroy themselves in Awake.
    /// </summary>
    public static SoundManager Instance;

    public AudioSource bgmPlayer = null;
    public AudioSource sfxPlayer = null;
    
    public float bgmMasterVolume = 1f;
    /// <summary>
    /// Multiplies the asset volume of every one-shot effect, whichever entry point played it.
    /// </summary>
    public float sfxMasterVolume = 1f;
    /// <summary>
    /// Scales only loops started as SoundType.AMBIENCE. BGM and SFX loops take the volume of
    /// bgmPlayer or sfxPlayer instead.
    /// </summary>
    public float ambienceMasterVolume = 1f;
    
    /// <summary>
    /// Optional. When unset, ambience loops keep whatever mixer group their source already had.
    /// </summary>
    [SerializeField] AudioMixerGroup _ambienceAudioMixerGroup;
    
    /// <summary>
    /// Keyed by asset name, so two assets with the same name share one looping source.
    /// </summary>
    Dictionary<string, AudioSource> _loopAudios = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Static, so the cache is shared by every instance and outlives scene loads. Entries are never
    /// removed.
    /// </summary>
    static Dictionary<string, SoundDataAsset> _cachedDataAssets = new Dictionary<string, SoundDataAsset>();
    /// <summary>
    /// Set only when delayed playback actually starts, not when PlayBGM is called. SetBGMVolumeHalf
    /// and ResumeBGM use it to find the volume in the cache.
    /// </summary>
    string _playingBGMName;
    /// <summary>
    /// For each clip name, the volumes of one-shots started in the last 0.05 seconds. Its count
    /// drives the ducking in PlayOneShotSound.
    /// </summary>
    Dictionary<string, List<float>> _soundOneShots = new Dictionary<string, List<float>>();
    /// <summary>
    /// PlayOneShotSound compares this for equality. The lists can never grow past it, because
    /// adding stops at this count.
    /// </summary>
    int MaxDuplicateOneShotAudioClips = 10;
    /// <summary>
    /// The single fade coroutine driving the "BGM" mixer parameter. Each method that starts a fade
    /// stops this one first, so only one fade runs at a time.
    /// </summary>
    IEnumerator BgmFadeInOut;
    /// <summary>
    /// Holds the enumerator StopBGM last started. While BgmFadeInOut is that same object, the
    /// current fade is a stop fade.
    /// </summary>
    IEnumerator _bgmStopFade;
    /// <summary>
    /// Guards PlayMovingSound so that calling it every frame starts the footstep loop only once.
    /// </summary>
    bool _isInPlayingFootStep = false;
    bool _isAnimatingText = false;
    
    void Awake()
    {
        // The duplicate from a newly loaded scene is destroyed, so its own bgmPlayer and sfxPlayer
        // references are never used.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // 1. 배경음악 재생 및 정지 
    public void PlayBGM(SoundDataAsset soundDataAsset, float delayTime = 0f, bool isLoop = true, int nIndex = 0)
    {
        if (soundDataAsset.audioClips.Length == 0 || soundDataAsset.audioClips[0] == null)
        {
            Debug.Log($"{soundDataAsset.name}의 오디오 클립이 존재하지 않습니다.");
            return;
        }

        // 기존 음악 재생 중인건 정지 
        if (bgmPlayer.isPlaying)
        {
            // The same track already playing is left as it is, so calling this again does not
            // restart it or fade it, unless StopBGM's fade is running and would stop it.
            if (_playingBGMName == soundDataAsset.name && BgmFadeInOut != _bgmStopFade)
            {
                return;
            }
            
            // The stop fade started here is cancelled straight away by PlayDelayedBGM, which stops
            // BgmFadeInOut before its delay.
            StopBGM();
        }
        // TryAdd keeps the first asset stored under a name, so a later asset with the same name
        // does not replace it.
        _cachedDataAssets.TryAdd(soundDataAsset.name, soundDataAsset);

        // 음악 재생 
        StartCoroutine(PlayDelayedBGM(soundDataAsset, delayTime, isLoop, nIndex));
    }

    IEnumerator PlayDelayedBGM(SoundDataAsset soundDataAsset, float delayTime, bool isLoop = true, int nIndex = 0)
    {
        // StartCoroutine runs this body up to its first yield, so any running fade, including one
        // just started by StopBGM, is stopped in the same call.
        if (BgmFadeInOut != null)
        {
            StopCoroutine(BgmFadeInOut);
        }

        yield return new WaitForSeconds(delayTime);

        // Example: for an asset with 2 clips, nIndex 3 logs a message and plays clip 0.
        if (nIndex < soundDataAsset.audioClips.Length)
        {
            bgmPlayer.clip = soundDataAsset.audioClips[nIndex];
        }
        else
        {
            Debug.Log(string.Format("{0} doesn't have enough clips!! :{1} --> Play clip 0", soundDataAsset.name, nIndex));
            bgmPlayer.clip = soundDataAsset.audioClips[0];  // index가 Clip 개수보다 큰 경우에는 Clip [0]을 대신 실행함 //
        }

        bgmPlayer.Play();
        bgmPlayer.loop = isLoop;
        _playingBGMName = soundDataAsset.name;

        // Fades to the asset's volume in 0.2 seconds, whatever level the parameter is at after the
        // delay.
        BgmFadeInOut = FadeMixerGroup.StartFade(bgmPlayer.outputAudioMixerGroup.audioMixer, "BGM", 0.2f, soundDataAsset.volume,
            isFinishedCallback => {});
        StartCoroutine(BgmFadeInOut);
    }

    public void PlayBGMByName(string name)
    {
        SoundDataAsset soundDataAsset = SoundDataLoader(name);
        PlayBGM(soundDataAsset);
    }

    public void StopBGM()
    {
        if (BgmFadeInOut != null)
        {
            StopCoroutine(BgmFadeInOut);
        }
        // Both fields get the same enumerator, which lets PlayBGM tell that a playing track is on
        // its way out. Once the fade finishes, the callback stops the source.
        BgmFadeInOut = _bgmStopFade = FadeMixerGroup.StartFade(bgmPlayer.outputAudioMixerGroup.audioMixer, "BGM", 0.7f, 0f,
            isFinishedCallback =>
            {
                bgmPlayer.Stop();
            });
        StartCoroutine(BgmFadeInOut);
    }
    
    public void PauseBGM()
    {
        if (BgmFadeInOut != null)
        {
            StopCoroutine(BgmFadeInOut);
        }
        
        // Same fade as StopBGM, but it pauses instead of stopping, and it is not recorded in
        // _bgmStopFade. PlayBGM therefore treats the same track as still playing during this fade.
        BgmFadeInOut = FadeMixerGroup.StartFade(bgmPlayer.outputAudioMixerGroup.audioMixer, "BGM", 0.7f, 0f,
            isFinishedCallback =>
            {
                bgmPlayer.Pause();
            });
        StartCoroutine(BgmFadeInOut);
    }

    public void SetBGMVolumeHalf()
    {
        if (BgmFadeInOut != null)
        {
            StopCoroutine(BgmFadeInOut);
        }

        if (bgmPlayer.clip == null)
        {
            return;
        }

        // A miss leaves soundDataAsset null, and the fade target then falls back to 0.65.
        _cachedDataAssets.TryGetValue(_playingBGMName, out SoundDataAsset soundDataAsset);

        // Ducks to 65% of the track's volume in 0.5 seconds. Example: asset volume 0.8 gives a
        // target of 0.52. ResumeBGM fades back to 0.8.
        BgmFadeInOut = FadeMixerGroup.StartFade(bgmPlayer.outputAudioMixerGroup.audioMixer, "BGM", 0.5f, soundDataAsset != null ? soundDataAsset.volume * 0.65f : 0.65f,
            isFinishedCallback =>
            {
                
            });
        StartCoroutine(BgmFadeInOut);
    }
    
    /// <summary>
    /// Cancels a running fade, so a pause or stop still fading out cannot end the resumed music.
    /// Does nothing more unless a clip is set and the last track's asset is in the cache. It also
    /// restarts playback if the player was paused or stopped.
    /// </summary>
    public void ResumeBGM()
    {
        if (BgmFadeInOut != null)
        {
            StopCoroutine(BgmFadeInOut);
        }

        if (bgmPlayer.clip == null)
        {
            return;
        }
        
        if (!_cachedDataAssets.TryGetValue(_playingBGMName, out SoundDataAsset soundDataAsset))
        {
            return;
        }

        if (!bgmPlayer.isPlaying)
        {
            bgmPlayer.Play();
        }
        
        BgmFadeInOut = FadeMixerGroup.StartFade(bgmPlayer.outputAudioMixerGroup.audioMixer, "BGM", 0.5f, soundDataAsset.volume,
            isFinishedCallback =>
            {
                
            });
        StartCoroutine(BgmFadeInOut);
    }
    
    // 2. SFX(루프 없는 사운드, 배경음 제외) 재생 //
    public void PlaySound(SoundDataAsset soundDataAsset, float delayTime = 0f)
    {
        if (soundDataAsset == null || soundDataAsset.audioClips.Length == 0 || soundDataAsset.audioClips[0] == null)
        {
            Debug.Log($"{(soundDataAsset != null ? soundDataAsset.name : "null")}의 오디오 클립이 존재하지 않습니다.");
            return;
        }
        
        // A delay of 0 plays at once. Any other delay goes through a coroutine, which repeats the
        // same clip choice after waiting.
        if (delayTime == 0)
        {
            if (soundDataAsset.audioClips.Length == 1)
            {
                PlayOneShotSound(sfxPlayer, soundDataAsset.audioClips[0],  soundDataAsset.volume * sfxMasterVolume);
            }
            else // 배열이 크다면 PlayRandomSound 호출
            {
                // sfxMasterVolume is not applied here because PlayRandomSound multiplies it in
                // itself.
                PlayRandomSound(soundDataAsset.audioClips, soundDataAsset.volume);
            }
        }
        else
        {
            StartCoroutine(PlayDelayedSound(soundDataAsset, delayTime));
        }
    }

    /// <summary>
    /// Null and empty assets were rejected by PlaySound before this was started, so only the clip
    /// choice is repeated here.
    /// </summary>
    IEnumerator PlayDelayedSound(SoundDataAsset soundDataAsset, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        
        if (soundDataAsset.audioClips.Length == 1)
        {
            PlayOneShotSound(sfxPlayer, soundDataAsset.audioClips[0], soundDataAsset.volume * sfxMasterVolume);
        }
        else 
        {
            PlayRandomSound(soundDataAsset.audioClips, soundDataAsset.volume);
        }
    }
    // 3. 루프 사운드 재생 
    public AudioSource PlayLoopSound(SoundDataAsset soundDataAsset, SoundType soundType, GameObject parentObj = null)
    {
        if (soundDataAsset.audioClips.Length == 0 || soundDataAsset.audioClips[0] == null)
        {
            Debug.Log($"{soundDataAsset.name}의 오디오 클립이 존재하지 않습니다.");
            return null;
        }
        
        LoopSoundController loopSoundController;
        // There is one looping source per asset name. Calling this again reuses that source and
        // its controller, and the parent object is only applied when the source is first made.
        // A source made in a scene that has since been unloaded is gone: it is made anew.
        if (!_loopAudios.TryGetValue(soundDataAsset.name, out AudioSource audioSource) || audioSource == null)
        {
            GameObject audioObj = new GameObject("LoopSound@" + soundDataAsset.name);
            audioSource = audioObj.AddComponent<AudioSource>();
            
            if (parentObj != null)
            {
                audioObj.transform.SetParent(parentObj.transform);
            }

            loopSoundController = audioObj.AddComponent<LoopSoundController>();
            
            _loopAudios[soundDataAsset.name] = audioSource; 
        }
        else
        {
            GameObject audioObj = audioSource.gameObject;
            loopSoundController = audioObj.GetComponent<LoopSoundController>();
        }

        // Volumes are set before the controller is called. A reused source therefore takes the
        // current asset and master volumes on every call. Example: asset volume 0.5 with an
        // sfxPlayer volume of 0.8 gives 0.4.
        switch (soundType)
        { 
            case SoundType.BGM:
                audioSource.outputAudioMixerGroup = bgmPlayer.outputAudioMixerGroup;
                audioSource.volume = soundDataAsset.volume * bgmPlayer.volume;
                break;
            case SoundType.SFX:
                audioSource.outputAudioMixerGroup = sfxPlayer.outputAudioMixerGroup;
                audioSource.volume = soundDataAsset.volume * sfxPlayer.volume;
                break;
            case SoundType.AMBIENCE:
                // A sound type not handled in this switch leaves the routing and volume as they
                // were.
                if (_ambienceAudioMixerGroup != null)
                {
                    audioSource.outputAudioMixerGroup = _ambienceAudioMixerGroup;
                }
                audioSource.volume = soundDataAsset.volume * ambienceMasterVolume;
                break;
        }
        
        // Playback itself is left to the controller on the source's object.
        loopSoundController.PlayLoopSound(soundDataAsset, audioSource);
        
        return audioSource;
    }

    public void PlaySoundWithIndex(SoundDataAsset soundDataAsset, int index)
    {
        if (soundDataAsset.audioClips.Length == 0 || soundDataAsset.audioClips[0] == null)
        {
            Debug.Log($"{soundDataAsset.name}의 오디오 클립이 존재하지 않습니다.");
            return;
        }
        
        // An index past the end plays the last clip, not clip 0 as PlayBGM does. Example: with 3
        // clips, index 5 plays clip 2.
        if (index >= soundDataAsset.audioClips.Length)
        {
            PlayOneShotSound(sfxPlayer, soundDataAsset.audioClips[soundDataAsset.audioClips.Length - 1], soundDataAsset.volume * sfxMasterVolume);
            return;
        }
        
        PlayOneShotSound(sfxPlayer, soundDataAsset.audioClips[index], soundDataAsset.volume * sfxMasterVolume);
    }

    public void PlaySoundByName(string name, float delayTime = 0f)
    {
        // SoundDataLoader returns null for an asset it cannot load, and PlaySound logs that case
        // and returns.
        SoundDataAsset soundDataAsset = SoundDataLoader(name);
        PlaySound(soundDataAsset, delayTime);
    }

    public void PlayLoopSoundByName(string name, SoundType soundType = SoundType.SFX)
    {
        SoundDataAsset soundDataAsset = SoundDataLoader(name);
        // No parent is passed, so a newly made loop object sits at the scene root.
        PlayLoopSound(soundDataAsset, soundType);
    }

    public void PlaySoundWithIndexByName(string name, int index)
    {
        SoundDataAsset soundDataAsset = SoundDataLoader(name);
        PlaySoundWithIndex(soundDataAsset, index);
    }

    public void StopLoopSound(string name)
    {
        // A destroyed source compares equal to null, so a loop whose object went with its scene is
        // reported as missing.
        if (_loopAudios.TryGetValue(name, out AudioSource audioSource) && audioSource != null)
        {
            LoopSoundController loopSoundController = audioSource.GetComponent<LoopSoundController>();
            // Only stops playback. The source and its entry stay, so the next PlayLoopSound for
            // this name reuses them.
            loopSoundController.StopLoopSound();
        }
        else
        {
            Debug.Log(name + " 루프 사운드가 없습니다.");
        }
    }

    public void DestroyLoopSound(string name)
    {
        if (_loopAudios.TryGetValue(name, out AudioSource audioSource) && audioSource != null)
        {
            audioSource.Stop();
            // The entry is removed before the object is destroyed, so a later PlayLoopSound makes
            // a fresh source.
            _loopAudios.Remove(name);
            
            Destroy(audioSource.gameObject);
        }
        else
        {
            Debug.Log(name + " 루프 사운드가 없습니다.");
        }
    }

    public void ClearLoopSounds()
    {
        // Only forgets the references. Existing loop objects keep playing, and each name gets a
        // new object on its next PlayLoopSound.
        _loopAudios.Clear();
    }

    public void PlayRandomSound(AudioClip[] audioArray, float volume = 1f)
    {
        // The int overload of Random.Range excludes its upper bound, so the index is always within
        // the array.
        AudioClip soundClip = audioArray[UnityEngine.Random.Range(0, audioArray.Length)];
        
        if (soundClip == null)
        {
            Debug.Log($"{soundClip}의 오디오 클립이 존재하지 않습니다.");
            return;
        }
        
        PlayOneShotSound(sfxPlayer, soundClip, volume * sfxMasterVolume);
    }

    SoundDataAsset SoundDataLoader(string name)
    {
        // The cache lookup uses the requested name. PlayBGM stores assets under their own asset
        // name.
        if (_cachedDataAssets.TryGetValue(name, out SoundDataAsset dataAsset))
        {
            return dataAsset;
        }
        
        // Assets must sit at Resources/Audio/<name>.
        SoundDataAsset sda = Resources.Load("Audio/" + name) as SoundDataAsset;
        if (sda == null)
        {
            Debug.LogErrorFormat("Failed to load " + name + "'s soundData");
            // A failed load is not cached, so every later call tries to load it again.
            return null;
        }
        
        _cachedDataAssets.Add(name, sda);
        
        return sda;
    }

    void PlayOneShotSound(AudioSource source, AudioClip clip, float initVolume)
    {
        string clipName = clip.name;
        float newClipVolumeScale = initVolume;
        
        // 사운드가 목록에 없다면(처음 재생되는 사운드) 목록에 추가 //
        if (!_soundOneShots.ContainsKey(clipName))
        {
            // The first play of a clip within the window is at full volume and counts as one
            // entry.
            _soundOneShots[clipName] = new List<float>()
            {
                initVolume
            }; 
        }
        else // 목록에 있다면(이미 재생되고 있는 사운드) 기준에 따라 재생 여부를 판단
        {
            int duplicateCount = _soundOneShots[clipName].Count;

            // 일정 개수 이상 중첩이 일어나면 재생 x
            if (duplicateCount == MaxDuplicateOneShotAudioClips)
            {
                return;
            }

            // clip의 Volume은 중첩 개수에 반비례하도록 볼륨 조정 //
            newClipVolumeScale = initVolume / Mathf.Pow(duplicateCount + 1, 2);
            _soundOneShots[clipName].Add(newClipVolumeScale);
        }
            
        source.PlayOneShot(clip, newClipVolumeScale);
            
        // 일정 시간 후 사운드의 volume 정보 지움 
        StartCoroutine(RemoveVolumeFromClip(clip, newClipVolumeScale));
    }

    IEnumerator RemoveVolumeFromClip(AudioClip clip, float volume)
    {
        yield return new WaitForSeconds(0.05f);

        if (_soundOneShots.TryGetValue(clip.name, out List<float> list))
        {
            // Removes one entry equal to this value. Equal volumes are interchangeable, so each
            // call still lowers the count by exactly one.
            list.Remove(volume);
        }
    }

    public void PlayMovingSound()
    {
        if (_isInPlayingFootStep == false)
        {
            _isInPlayingFootStep = true;
            PlayLoopSoundByName("sfx_footsteps");
        }
    }

    public void StopMovingSound()
    {
        StopLoopSound("sfx_footsteps");
        // The flag is cleared even when no footstep loop exists, so the next PlayMovingSound
        // starts it again.
        _isInPlayingFootStep = false;
    }

    public void PlayTextTypingSound()
    {
        if (_isAnimatingText == false)
        {
            _isAnimatingText = true;
            PlayLoopSoundByName("sfx_textTyping");
        }
    }
    
    public void StopTextTypingSound()
    {
        StopLoopSound("sfx_textTyping");
        _isAnimatingText = false;
    }
}
