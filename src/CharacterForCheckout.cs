/*
 * Drives a guest in the checkout popup through three walks: entering to its spot, walking to the
 * checkout point, then hopping and walking out. Init sets up pointer events and an outline and
 * activates the object. OnEnable then prepares the Spine skeleton and starts the entry walk after
 * a delay staggered by index. PlayComeIn and PlayGoOut store the target positions and a callback.
 * Update moves the transform toward _destPos each frame and calls Stop on arrival, which branches
 * on _moveState to stand idle, chain into the exit walk, or finish.
 */
using OutlineFx;
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterForCheckout : MonoBehaviour
{
    public string SpawnID { get { return _body.SpawnID; } }

    private CharacterInStage _body;
    private SkeletonAnimation _skeletonAnimation;
    private OutlineFx.OutlineFx _characterOutline;

    /// <summary>
    /// 0 stands still, 1 walks in, 2 walks to the checkout point and 3 walks out; Update moves the
    /// transform only while it is non-zero.
    /// </summary>
    private int _moveState;

    /// <summary>
    /// 이벤트가 종료되고 제자리로 들어오는 경우, 나가는 경우 좌표
    /// </summary>
    private Vector3 _destPos;
    /// <summary>
    /// 귀환하거나 이벤트가 종료되고 나가는 경우 좌표
    /// </summary>
    private Vector3 _goOutPos;

    /// <summary>
    /// World units per second for Update's MoveTowards; PlayGoingOut multiplies it by 1.5 for the
    /// exit, giving 1.875, and nothing here resets it.
    /// </summary>
    private float _moveSpeed = 1.25f;
    /// <summary>
    /// Stays -1 until Init, so OnEnable skips animation setup and the entry walk for an object
    /// enabled before Init.
    /// </summary>
    private int _nIndex = -1;

    /// <summary>
    /// Invoked once and then cleared when an entry (state 1) or exit (state 3) walk ends; the
    /// checkout walk (state 2) leaves it in place for the exit.
    /// </summary>
    private Action _callback;

    private bool _isHover;

    public void Init(CharacterInStage body, int nIndex)
    {
        _body = body;
        _nIndex = nIndex;

        CreateEventTrigger();
        
        // Reuses an outline component already on the object so repeated Init calls do not stack
        // them.
        if (GetComponent<OutlineFx.OutlineFx>() == null)
        {
            _characterOutline = gameObject.AddComponent<OutlineFx.OutlineFx>();
        }
        else
        {
            _characterOutline = gameObject.GetComponent<OutlineFx.OutlineFx>();
        }

        HideStrokeByGradeColor();
        // If the object was inactive this runs OnEnable, which now sees the index and starts the
        // delayed entry walk.
        gameObject.SetActive(true);
    }

    private void InitAnimation()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (_skeletonAnimation == null)
        {
            Debug.Log("Skeleton Component is Empty.");
            return;
        }
        // Idle 애니메이션으로 시작
        _skeletonAnimation.state.SetAnimation(0, "idle", true);
        // 캐릭터가 보이는 방향 Flip
        _skeletonAnimation.Skeleton.ScaleX = -1f;
        _skeletonAnimation.Skeleton.A = 0f;     // 일단 알파값은 0..
        _skeletonAnimation.timeScale = 1.75f;
        _skeletonAnimation.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

        // 정렬
        int sortingOrder = 20 - _nIndex;
        // Lower indices draw on top: index 0 gets order 20, index 3 gets 17.
        var meshRenderer = gameObject.GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = "PopupUI";
        meshRenderer.sortingOrder = sortingOrder;
        // Update(0) applies the idle pose, flip and alpha to the skeleton at once instead of on
        // the next frame.
        _skeletonAnimation.Update(0);
    }

    public void PlayComeIn(Vector3 toPos, Action callbackStop = null)
    {
        _destPos = toPos;
        _callback = callbackStop;

        // Update reads _destPos and the callback only after PlayComingIn sets _moveState to 1, so
        // they still take effect when set after OnEnable has started that coroutine.
        gameObject.SetActive(true);
    }

    public void PlayGoOut(Vector3 toPos1, Vector3 toPos2, int nIndex, Action callbackStop = null)
    {
        _destPos = toPos1;
        _goOutPos = toPos2;
        _nIndex = nIndex;
        _callback = callbackStop;

        // The exit walk starts after 0.2 s per index, so index 0 leaves at once and index 3 after
        // 0.6 s.
        StartCoroutine(PlayGoCheckOut(_nIndex));
    }

    private void OnEnable()
    {
        if (_nIndex == -1) return;
        InitAnimation();
        StartCoroutine(PlayComingIn(_nIndex));
    }

    private IEnumerator PlayComingIn(int nIndex)
    {
        // Staggers arrivals: index 0 waits 0.2 s and index 2 waits 0.5 s, staying invisible with
        // alpha 0 until then.
        yield return new WaitForSeconds(0.2f + 0.15f * nIndex);
        _skeletonAnimation.Skeleton.A = 1f;
        _skeletonAnimation.state.SetAnimation(0, "walk", true);
        _moveState = 1;
    }

    private IEnumerator PlayGoCheckOut(int nIndex)
    {

        yield return new WaitForSeconds(0.2f * nIndex);
        _skeletonAnimation.state.SetAnimation(0, "walk", true);
        _skeletonAnimation.timeScale = 2f;
        _moveState = 2;
    }

    private IEnumerator PlayGoingOut()
    {
        _skeletonAnimation.timeScale = 1f;
        _skeletonAnimation.state.SetAnimation(0, "walk_back", true);
        // Four steps of +4 and then two of -8 raise the guest by 16 and bring it back to the same
        // height, a short hop.
        for (int i = 0; i < 4; ++i)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 4f, transform.localPosition.z);
            yield return new WaitForSeconds(0.02f);
        }
        _skeletonAnimation.state.SetAnimation(0, "walk", true);
        for (int i = 0; i < 2; ++i)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 8f, transform.localPosition.z);
            yield return new WaitForSeconds(0.02f);
        }
        _skeletonAnimation.state.SetAnimation(0, "walk", true);
        // Runs after Stop has already set _moveState to 0, because Stop starts this coroutine
        // before its final assignment, so the exit walk is not cancelled.
        _moveState = 3;
        _destPos = _goOutPos;
        _moveSpeed *= 1.5f;
    }

    public void ShowGoldAcquireEffect()
    {
        var effect = UILoader.SpawnByPath("Prefabs/Effects/GoldAcquireEffect");
        effect.SetParent(transform.parent);      // 마지막 캐릭터와 같은 Canvas에 배치 
        // _destPos is still the checkout point the guest just reached, because PlayGoingOut
        // replaces it only after its hop.
        effect.position = _destPos + new Vector3(0f, 0.26f, 0);
        effect.localScale = Vector3.one * 1.5f;
        effect.GetComponent<GoldAcquireEffect>().PlayOnUI();
    }

    public void Destroy()
    {
        _body = null;
        _skeletonAnimation = null;
        // Clears the listeners CreateEventTrigger added so the EventTrigger no longer calls into
        // this component.
        GetComponent<EventTrigger>().triggers.Clear();
        CharacterResourceLoader.Instance.Despawn(transform);
        // Removes only this component; the GameObject itself is handed back through the loader's
        // Despawn above.
        Destroy(this);
    }

    private void Update()
    {
        if (_moveState != 0)
        {
            var currentPos = transform.position;

            // 정확하게 딱 도착하기 위해 MoveTowards 사용
            var newPos = Vector3.MoveTowards(currentPos, _destPos, _moveSpeed * Time.deltaTime);
            transform.position = newPos;

            // Distance is taken from the position before this frame's move, so arrival is noticed
            // the frame after reaching _destPos.
            if (Vector3.Distance(_destPos, currentPos) < 0.05f)
            {
                Stop();
            }
        }

        // Ends hover as soon as the ray no longer hits the popup's dimmed box, even without a
        // PointerExit event.
        if (_isHover && UICamera.RayHitObject != InnCheckoutPopup.Instance.DimmedBox)
        {
            OnPointerExitDelegate(null);
        }
    }

    private void Stop()
    {
        if (_moveState == 1)
        {
            _skeletonAnimation.state.SetAnimation(0, "idle", true);
            _skeletonAnimation.timeScale = 1f;
            _callback?.Invoke();
            _callback = null;
        }
        else if (_moveState == 2)
        {
            // PlayGoingOut runs up to its first yield here; its later steps set _moveState to 3
            // after the assignment below.
            StartCoroutine(PlayGoingOut());
            ShowGoldAcquireEffect();
            SoundManager.Instance.PlaySoundByName("sfx_gold_twinkle");
        }
        else if (_moveState == 3)
        {
            SoundManager.Instance.PlaySoundByName("sfx_entrance_enterinn");
            _callback?.Invoke();
            _callback = null;
        }
        _moveState = 0;
    }

    private void CreateEventTrigger()
    {
        var eventTrigger = GetComponent<EventTrigger>();

        var pointerEnter = new EventTrigger.Entry();
        pointerEnter.eventID = EventTriggerType.PointerEnter;
        pointerEnter.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(pointerEnter);

        var pointerExit = new EventTrigger.Entry();
        pointerExit.eventID = EventTriggerType.PointerExit;
        pointerExit.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(pointerExit);

        var pointerClick = new EventTrigger.Entry();
        pointerClick.eventID = EventTriggerType.PointerClick;
        pointerClick.callback.AddListener((data) => { OnPointerClickDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(pointerClick);
    }

    private void OnPointerEnterDelegate(PointerEventData data)
    {
        // Hover and click respond only while the guest stands still and the ray hits the popup's
        // dimmed box.
        if (_moveState != 0) return;
        if (UICamera.RayHitObject != InnCheckoutPopup.Instance.DimmedBox) return;

        ShowStrokeByGradeColor();

        MouseControl.SetCursor(MouseCursorType.Maginifier);

        _isHover = true;
    }

    private void OnPointerExitDelegate(PointerEventData data)
    {
        HideStrokeByGradeColor();

        MouseControl.SetToDefault();

        _isHover = false;
    }

    private void OnPointerClickDelegate(PointerEventData data)
    {
        if (_moveState != 0) return;
        if (UICamera.RayHitObject != InnCheckoutPopup.Instance.DimmedBox) return;

        // The tooltip is anchored 0.1 above the guest's world position.
        CharacterInfoToolTip.Instance.Show(_body, new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z));
    }

    private void ShowStrokeByGradeColor()
    {
        _characterOutline.Color = DICommonResourceNames.GetUnitGradeColor(_body.Grade, true);
    }

    private void HideStrokeByGradeColor()
    {
        _characterOutline.Color = Color.clear;
    }
}
