/*
 * Holds a scene-wide blur switch that drives a post-processing auto-blend component forward or
 * back, with separate durations for each direction. Awake registers the serialized Volume in a
 * dictionary keyed by name, or the first Volume found in the scene when none is set. TurnOffBlur
 * takes open popups into account, so the blur stays on while any popup is listed unless the caller
 * forces it off.
 */
using MoreMountains.FeedbacksForThirdParty;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class PostProcessingController : MonoBehaviour
{
    /// <summary>
    /// The Instance getter fills this cache lazily with a scene search the first time it finds the
    /// field null.
    /// </summary>
    private static PostProcessingController _instance;

    [SerializeField] private Volume _postProcessingVolume;
    [SerializeField] private float _blendDuration;
    [SerializeField] private float _blendBackDuration;
    [SerializeField] private MMGlobalPostProcessingVolumeAutoBlend_URP postProcessingBlender;

    /// <summary>
    /// Volumes are stored by GameObject name. Awake adds exactly one entry.
    /// </summary>
    private Dictionary<string, Volume> _volDict = new Dictionary<string, Volume>();

    private bool _isOn = false;
    public static PostProcessingController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PostProcessingController>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_postProcessingVolume != null)
        {
            _volDict.Add(_postProcessingVolume.name, _postProcessingVolume);
        }
        else
        {
            _postProcessingVolume = FindObjectOfType<Volume>();
            _volDict.Add(_postProcessingVolume.name, _postProcessingVolume);
        }
    }

    /// <summary>
    /// 블러 효과를 켭니다.
    /// </summary>
    public void TurnOnBlur(float duration = 0.2f)
    {
        SetBlur_Internal(true);
    }

    /// <summary>
    /// 블러 효과를 끕니다.
    /// </summary>
    /// <param name="isHard">true인 경우 무조건 끕니다.</param>
    public void TurnOffBlur(bool isHard = false)
    {
        // When popups remain open, the blur is left on so they keep their backdrop. Only isHard
        // forces it off in that case.
        if (FunctionPopupBase.Popups.Count < 1)
        {
            SetBlur_Internal(false);
        }
        else
        {
            if (isHard == true)
            {
                SetBlur_Internal(false);
            }
        }
    }

    private void SetBlur_Internal(bool isActive)
    {
        // Any running blend is stopped before the duration is changed and a blend is started in
        // the other direction.
        postProcessingBlender.StopBlending();
        if (isActive == true)
        {
            postProcessingBlender.StopBlending();
            postProcessingBlender.BlendDuration = _blendDuration;
            postProcessingBlender.Blend();
            _isOn = true;
        }
        else
        {
            postProcessingBlender.StopBlending();
            postProcessingBlender.BlendDuration = _blendBackDuration;
            postProcessingBlender.BlendBack();
            _isOn = false;
        }
    }
}
