/*
 * Sets up and drives the visuals of one stage character. Init binds the Spine skeleton, renderer
 * sorting, an outline component and pointer triggers, then starts Idle_front. Init must run before
 * the other members, since they read _character and _skeletonAnimation. ChangeState is the one
 * path for playing animations: it records the previous state and picks looping, mix time and time
 * scale from the state type. Pointer enter and exit toggle the outline alpha and the HUD and
 * indicator focus, and a click opens a tooltip. The unique and coldness effects are kept in
 * _vfxParticle so they can be despawned later.
 */
using I2.Loc;
using OutlineFx;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Owns the Spine animation, outline, pointer handlers and effect instances for one character;
/// Destroy undoes the triggers and effects it added.
/// </summary>
public class AnimationController
{
    /// <summary>
    /// The character this controller acts on. It is set in Init and nulled in Destroy, and almost
    /// every member reads it.
    /// </summary>
    private CharacterInStage _character;

    private SkeletonAnimation _skeletonAnimation;
    /// <summary>
    /// Each ChangeState call copies this into _prevState before overwriting it, so both always
    /// describe the last two calls.
    /// </summary>
    private AnimationStateType _currentState;
    private AnimationStateType _prevState;

    private Camera _camera;
    /// <summary>
    /// The outline is found or added in Init. Its RGB holds the grade colour, and hover only
    /// changes its alpha.
    /// </summary>
    private OutlineFx.OutlineFx _characterOutline;

    /// <summary>
    /// Effect instances parented to this character, kept so that ShowColdnessEffect(false) and
    /// Destroy can despawn them.
    /// </summary>
    private List<GameObject> _vfxParticle = new List<GameObject>();

    public AnimationStateType CurrentState => _currentState;
    public AnimationStateType PriventState => _prevState;
    public SkeletonAnimation SkeletonAnimation => _skeletonAnimation;

    public string ResourceName => _skeletonAnimation.SkeletonDataAsset.name;

    public void Init(CharacterInStage character)
    {
        // Camera.main is cached for the click handler's world-to-viewport projection. A missing
        // camera is logged, but Init carries on.
        _camera = Camera.main;
        if (_camera == null) { Debug.LogError("UI Main Camera is null"); }

        // On a null character Init returns before anything is bound, so the skeleton, outline and
        // triggers all stay unset.
        if (character == null)
        {
            Debug.LogError("State Initialize Failed - Character is null");
            return;
        }
        _character = character;

        // Layer 0 and sorting order 10 on the Default layer keep the character in the regular
        // sorting pass.
        _character.gameObject.layer = 0;
        // The skeleton and renderer are taken from the character's own GameObject, not from its
        // children.
        _skeletonAnimation = _character.GetComponent<SkeletonAnimation>();
        MeshRenderer refMeshRdr = _character.GetComponent<MeshRenderer>();
        if (refMeshRdr != null)
        {
            refMeshRdr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            refMeshRdr.sortingOrder = 10;
            refMeshRdr.sortingLayerName = "Default";
        }

        // An existing outline is reused, so a second Init does not stack another OutlineFx
        // component.
        if (_character.gameObject.GetComponent<OutlineFx.OutlineFx>() != null)
        {
            _characterOutline = _character.gameObject.GetComponent<OutlineFx.OutlineFx>();
        }
        else
        {
            _characterOutline = _character.gameObject.AddComponent<OutlineFx.OutlineFx>();
        }

        // The outline colour is set first and then hidden with alpha 0; hover only toggles the
        // alpha.
        SetStrokColorByGradeColor();
        HideStrokeByGradeColor();

        CreateEventTrigger();

        ChangeState(AnimationStateType.Idle_front, false);

        // Spine update error handling, call this method at the start.
        //              SetAnimation not update at the first time.
        _skeletonAnimation.Update(0);
    }

    public void Update(float dt)
    {

    }

    /// <summary>
    /// The previous state is saved before switching. When returnToPrevType is true, the animation
    /// returns to that previous state on Complete; a looping animation fires Complete at the end of
    /// each loop.
    /// </summary>
    public void ChangeState(AnimationStateType type, bool returnToPrevType=false)
    {
        // Calling ChangeState(Run_front) twice in a row leaves _prevState as Run_front too, so a
        // later return-on-complete stays on Run_front.
        _prevState = _currentState;
        _currentState = type;

        bool isLoop = IsLoopingAnimation(type);
        // Spine animation names must match the enum names in lower case.
        var entry = _skeletonAnimation.state.SetAnimation(0, type.ToString().ToLower(), isLoop);

        if (returnToPrevType)
        {
            // _prevState is read when Complete fires, not when the handler is attached. For
            // example, after Idle_front followed by Moribund with return set, Complete switches
            // back to Idle_front, and _prevState then becomes Moribund.
            entry.Complete += (e) => 
            {
                ChangeState(_prevState, false);
            };
        }

        // The mix is set on the entry that SetAnimation returned. GetTransitionTime gives every
        // state 0.2 seconds.
        entry.MixDuration = GetTransitionTime(type);
        // timeScale applies to the whole SkeletonAnimation, not only this entry. Switching to a
        // run therefore also speeds up the mix out of the previous animation.
        _skeletonAnimation.timeScale = GetTimeScale(type);
    }

    public void LookToLeft(bool toLeft)
    {
        // A negative ScaleX mirrors the skeleton horizontally, and 1 restores the default facing.
        if (toLeft)
            _skeletonAnimation.Skeleton.ScaleX = -1f;
        else
            _skeletonAnimation.Skeleton.ScaleX = 1f;
    }

    public void LookToCenter()
    {
        // SEASIDE characters face the mirrored direction. Every other camp faces the default one.
        if (_character.Camp == CampType.SEASIDE)
            _skeletonAnimation.Skeleton.ScaleX = -1f;
        else
            _skeletonAnimation.Skeleton.ScaleX = 1f;
    }

    public void LookToFrontWhenIdle()
    {
        _character.AnimationController.ChangeState(AnimationStateType.Idle_front, false);
    }

    public void LookToBackWhenIdle()
    {
        _character.AnimationController.ChangeState(AnimationStateType.Idle_back, false);
    }

    /// <summary>
    /// Idle, run and jump loop. Any other state, such as Moribund, plays once, so its Complete
    /// fires once.
    /// </summary>
    private bool IsLoopingAnimation(AnimationStateType type)
    {
        switch (type)
        {
            case AnimationStateType.Idle_front:
            case AnimationStateType.Idle_back:
            case AnimationStateType.Run_front:
            case AnimationStateType.Run_back:
            case AnimationStateType.Run_onomap:
            case AnimationStateType.Jump_front:
            case AnimationStateType.Jump_back:
                return true;
            default:
                return false;
        }
    }

    private float GetTransitionTime(AnimationStateType type)
    {
        return 0.2f;
    }

    private float GetTimeScale(AnimationStateType type)
    {
        switch (type)
        {
            case AnimationStateType.Idle_front:
            case AnimationStateType.Idle_back:
            case AnimationStateType.Jump_front:
            case AnimationStateType.Jump_back:
                return 1;
            case AnimationStateType.Run_front:
            case AnimationStateType.Run_back:
            case AnimationStateType.Run_onomap:
                // Run animations play at triple speed.
                return 3;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Assumes an EventTrigger component is already on the character; listeners are appended, so
    /// calling this twice would double every handler.
    /// </summary>
    private void CreateEventTrigger()
    {
        // Three entries are appended: enter, exit and click. Each one casts the BaseEventData it
        // receives to PointerEventData.
        EventTrigger eventTrigger = _character.GetComponent<EventTrigger>();

        EventTrigger.Entry onMouseEnterEvent = new EventTrigger.Entry();
        onMouseEnterEvent.eventID = EventTriggerType.PointerEnter;
        onMouseEnterEvent.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(onMouseEnterEvent);

        EventTrigger.Entry onMouseExitEvent = new EventTrigger.Entry();
        onMouseExitEvent.eventID = EventTriggerType.PointerExit;
        onMouseExitEvent.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(onMouseExitEvent);

        EventTrigger.Entry onMouseClickEvent = new EventTrigger.Entry();
        onMouseClickEvent.eventID = EventTriggerType.PointerClick;
        onMouseClickEvent.callback.AddListener((data) => { OnPointClickDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(onMouseClickEvent);
    }

    private void OnPointerEnterDelegate(PointerEventData data)
    {
        // Skip hover when the cursor is over an NGUI widget, or when the phase is neither Move nor
        // SetupTurn.
        if (UICamera.Raycast(MouseControl.Instance.transCursor.transform.position)) return;
        // Hover works in the Move and SetupTurn phases, while click works only in Move.
        if (PhaseManager.Instance.CurrentType != PhaseType.Move &&
            PhaseManager.Instance.CurrentType != PhaseType.SetupTurn) return;

        if (DialogueManager.isActive) return;

        // The highlight, status info and cursor change all apply only while no function popup is
        // open.
        if(FunctionPopupBase.Popups.Count == 0)
        {
            ShowStrokeByGradeColor();

            _character.Hud.ShowStatusInfo(_character.CurMovPower, _character.CurCombatPower);
            // The arrival indicator for this character is looked up again on every enter and exit.
            ArrivalIndicatorManager.Instance.Find(_character).SetPointFocused(true);

            // The thumbnail focus applies only to characters ready to enter; the exit handler
            // mirrors this condition.
            if (_character.ReadyToEnter)
            {
                ArrivalCharThumbManager.Instance.SetThumbFocused(_character, true);
            }

            MouseControl.SetCursor(MouseCursorType.Maginifier);
            // The cursor snaps to this character's transform until exit clears the snap target.
            MouseControl.SetSnapTargetPosition(_character.transform);
        }
    }

    /// <summary>
    /// Exit always resets the hover visuals, even if enter returned early, so nothing stays
    /// highlighted.
    /// </summary>
    private void OnPointerExitDelegate(PointerEventData data)
    {
        HideStrokeByGradeColor();

        _character.Hud.HideStatusInfo();
        ArrivalIndicatorManager.Instance.Find(_character).SetPointFocused(false);

        if (_character.ReadyToEnter)
        {
            ArrivalCharThumbManager.Instance.SetThumbFocused(_character, false);
        }

        MouseControl.SetToDefault();
        MouseControl.ClearSnapTarget();
    }

    private void OnPointClickDelegate(PointerEventData data)
    {
        if (UICamera.Raycast(MouseControl.Instance.transCursor.transform.position)) return;
        // Click is stricter than hover: it needs the Move phase, no open popup and StageView as
        // the current view.
        if (PhaseManager.Instance.CurrentType != PhaseType.Move) return;

        if (FunctionPopupBase.Popups.Count > 0)
        {
            return;
        }
        if(ViewLoader.Instance.CurrentViewType != ViewType.StageView) { return; }

        // Converts the world position to viewport space and then to the NGUI camera's world space,
        // so the tooltip lines up with the character.
        Vector3 toolTipPos = _camera.WorldToViewportPoint(_character.transform.position);
        toolTipPos = UICamera.mainCamera.ViewportToWorldPoint(toolTipPos);

        CharacterInfoToolTip.Instance.Show(_character, toolTipPos);
    }

    public void ShowTalkBallonAboutAllSupFXs(string specSupFxUName = null)
    {
        // The effects come from the character's ActionController. A null or empty list returns
        // without showing a balloon.
        List<SupportEffect> listSupFXsOnUnit = _character.ActionController.SupFXsOnUnit;
        if (listSupFXsOnUnit == null || listSupFXsOnUnit.Count == 0) { return; }

        List<string> listStrCmt = new List<string>();
        string strComment;

        if (string.IsNullOrEmpty(specSupFxUName))
        {
            // With no name given, a random comment is taken from the most recently added effect,
            // using the separator from DIConstants.
            string[] arrCmt = listSupFXsOnUnit[listSupFXsOnUnit.Count - 1].StrSupComments?.Split(DIConstants.SeparatorChar);

            if(arrCmt != null && arrCmt.Length > 0)
            {
                // Random.Range with ints excludes the upper bound, so three comments give index 0,
                // 1 or 2.
                listStrCmt.Add(arrCmt[UnityEngine.Random.Range(0, arrCmt.Length)]);
            }
        }
        else
        {
            // A name that matches no effect on the unit shows no balloon.
            if (!listSupFXsOnUnit.Exists(x => x.UName == specSupFxUName))
                return;

            // When several effects share the name, Find returns the first one in the list.
            string[] arrCmt = listSupFXsOnUnit.Find(x => x.UName == specSupFxUName).StrSupComments?.Split(DIConstants.SeparatorChar);

            if (arrCmt != null && arrCmt.Length > 0)
            {
                listStrCmt.Add(arrCmt[UnityEngine.Random.Range(0, arrCmt.Length)]);
            }
        }

        // A null comment string on the chosen effect leaves the list empty, so no balloon is
        // shown.
        if(listStrCmt.Count == 0) { return; }

        // Each branch adds at most one entry, so this pick returns that entry. The entry is used
        // as a localization key.
        strComment = Localization.Get(listStrCmt[UnityEngine.Random.Range(0, listStrCmt.Count)]);

        // Screens at least twice the half-height constant use the regular balloon; smaller screens
        // use the log variant.
        if (Screen.height >= DIConstants.STANDARD_UI_HARFHEIGHT_INLOG * 2)
            CommonTalkBalloon.Show(strComment, _character);
        else
            CommonTalkBalloonLog.Show(strComment, _character);
    }

    private void SetStrokColorByGradeColor()
    {
        Color resultColor = new Color(0f, 0f, 0f, 1f);

        resultColor = DICommonResourceNames.GetUnitGradeColor(_character.Grade, true);

        // A small RGB offset brightens the grade colour; alpha is left for show and hide to
        // control.
        _characterOutline.Color = resultColor + new Color(0.05f, 0.05f, 0.05f, 0f);
    }

    public void ShowStrokeByGradeColor()
    {
        // Color is a struct, so the copy must be written back for the alpha change to take effect.
        Color colorSpec = _characterOutline.Color;
        colorSpec.a = 1;
        _characterOutline.Color = colorSpec;
    }

    public void HideStrokeByGradeColor()
    {
        Color colorSpec = _characterOutline.Color;
        colorSpec.a = 0;
        _characterOutline.Color = colorSpec;
    }

    public void ShowUniqueCharacterEffect()
    {
        // The effect sits at the character's origin with unit scale and moves with the character
        // because it is parented to it.
        Transform effectSpawn = UILoader.SpawnByPath("Prefabs/Effects/vfxUniqueUnit");
        GameObject newEffect = effectSpawn.gameObject;

        effectSpawn.SetParent(_character.transform.transform);
        newEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
        newEffect.transform.localScale = new Vector3(1f, 1f, 1f);

        _vfxParticle.Add(newEffect);
    }

    public void ShowGoldAcquireEffect(bool isRobbery)
    {
        // Parented to the character's parent at the same local position, the effect does not
        // follow the character's flip or shake. It is not added to _vfxParticle.
        Transform goldNeffect = UILoader.SpawnByPath("Prefabs/Effects/GoldAcquireEffect");
        goldNeffect.SetParent(_character.transform.parent);
        goldNeffect.localPosition = _character.transform.localPosition;
        goldNeffect.localScale = Vector3.one * 0.015f;

        // The gold and fame effects share a prefab and differ only in the Play arguments.
        goldNeffect.GetComponent<GoldAcquireEffect>().Play(0, _character.Camp, 0.2f);

        if (isRobbery)
        {
            // A robbery plays Moribund once and then returns to the state it interrupted.
            ChangeState(AnimationStateType.Moribund, true);
        }
    }

    public void ShowFameAcquireEffect(CampType camp)
    {
        Transform goldNeffect = UILoader.SpawnByPath("Prefabs/Effects/GoldAcquireEffect");
        goldNeffect.SetParent(_character.transform.parent);
        goldNeffect.localPosition = _character.transform.localPosition;
        goldNeffect.localScale = Vector3.one * 0.015f;

        // Uses the camp passed in, not the character's own camp.
        goldNeffect.GetComponent<GoldAcquireEffect>().Play(1, camp, 0f);
    }

    /// <summary>
    /// The tint colour goes to the skeleton's RGBA; the dark colour goes to the renderer's _Black
    /// shader property.
    /// </summary>
    private static Color coldnessTintColor = new Color(0.3254717f, 0.9728013f, 1f, 1f);
    private static Color coldnessDarkColor = new Color(0.2364276f, 0.3362104f, 0.4f, 1f);

    public void ShowColdnessEffect(bool isActive)
    {
        if (isActive)
        {
            // The tint, dark colour and effect spawn all need a MeshRenderer; the shake runs
            // either way.
            MeshRenderer refMeshRenderer = _character.GetComponent<MeshRenderer>();
            if (refMeshRenderer != null)
            {
                _skeletonAnimation.Skeleton.R = coldnessTintColor.r;
                _skeletonAnimation.Skeleton.G = coldnessTintColor.g;
                _skeletonAnimation.Skeleton.B = coldnessTintColor.b;
                _skeletonAnimation.Skeleton.A = coldnessTintColor.a;

                // The existing property block is read first, so other per-renderer overrides
                // survive and only _Black changes.
                MaterialPropertyBlock block = new MaterialPropertyBlock();
                refMeshRenderer.GetPropertyBlock(block);
                int colorPropertyID = Shader.PropertyToID("_Black");
                block.SetColor(colorPropertyID, coldnessDarkColor);
                refMeshRenderer.SetPropertyBlock(block);

                Transform newEffectSpawn = UILoader.SpawnByPath("Prefabs/Effects/vfxUnitColdness");
                GameObject newEffect = newEffectSpawn.gameObject;
                
                newEffectSpawn.SetParent(_character.transform.transform);
                newEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
                newEffect.transform.localScale = new Vector3(1f, 1f, 1f);

                // Each call with true spawns another instance, while each call with false removes
                // one.
                _vfxParticle.Add(newEffect);
            }

            ShakeCharacter();
        }
        else
        {
            MeshRenderer refMeshRenderer = _character.GetComponent<MeshRenderer>();
            if (refMeshRenderer != null)
            {
                // Restores an opaque white tint and a black _Black, the values used when the
                // effect is off.
                _skeletonAnimation.Skeleton.R = 1f;
                _skeletonAnimation.Skeleton.G = 1f;
                _skeletonAnimation.Skeleton.B = 1f;
                _skeletonAnimation.Skeleton.A = 1f;

                var block = new MaterialPropertyBlock();
                refMeshRenderer.GetPropertyBlock(block);
                int colorPropertyID = Shader.PropertyToID("_Black");
                block.SetColor(colorPropertyID, Color.black);
                refMeshRenderer.SetPropertyBlock(block);
            }

            // Only the first coldness effect is removed; instances are matched by a name that
            // contains "vfxUnitColdness".
            int effectIdx = _vfxParticle.FindIndex(x => x.name.Contains("vfxUnitColdness"));
            if (effectIdx != -1)
            {
                var refParticle = _vfxParticle[effectIdx];
                _vfxParticle.RemoveAt(effectIdx);

                UILoader.Despawn(refParticle.transform);
            }
        }
    }

    public void ShakeCharacter()
    {
        Vector3 curPos = _character.transform.localPosition;
        // Three 0.05-second tweens move the character left by 0.05, right by 0.05 and back, 0.15
        // seconds in all. curPos is captured at the call, so a shake started mid-shake ends at
        // that offset position.
        TweenPosition.Begin(_character.gameObject, 0.05f, curPos + new Vector3(-0.05f, 0f, 0f)).SetOnFinished(() => {
            TweenPosition.Begin(_character.gameObject, 0.05f, curPos + new Vector3(0.05f, 0f, 0f)).SetOnFinished(() => {
                TweenPosition.Begin(_character.gameObject, 0.05f, curPos);
            });
        });
    }

    /// <summary>
    /// The coldness effect is cleared before _character is set to null, because it reads the
    /// character's renderer.
    /// </summary>
    public void Destroy()
    {
        EventTrigger eventTrigger = _character.GetComponent<EventTrigger>();
        // This clears every entry on the trigger component, not only the three added in
        // CreateEventTrigger.
        eventTrigger.triggers.Clear();

        // Turning coldness off resets the tint and _Black even when coldness was never on.
        ShowColdnessEffect(false);

        _character = null;

        // Whatever is left in the list is despawned, and the list is emptied so that a second
        // Destroy finds nothing to despawn.
        if(_vfxParticle.Count > 0)
        {
            foreach(var vfx in _vfxParticle)
            {
                UILoader.Despawn(vfx.transform);
            }
            _vfxParticle.Clear();
        }
    }
}
