/*
 * Makes a guest in the daily-log view pace between two points, pausing once per pass near its own
 * spot. Init stores the range and spot and sets up the outline and pointer events. It reruns
 * InitAnimation with the index and adds a balloon mark when the guest's facility record for the
 * previous period has isOccurHpn set. InitAnimation picks a random speed and direction and calls
 * Stop, so each guest first stands still for 1.5 s. Update then alternates between walking in
 * local space and counting down _stopTimer, with SetMoveState choosing target and facing and
 * _hadStopped limiting the pause to once per pass.
 */
using OutlineFx;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterForTodayLog : MonoBehaviour
{
    public string SpawnID { get { return _body.SpawnID; } }

    private CharacterInStage _body;
    private SkeletonAnimation _skeletonAnimation;
    private OutlineFx.OutlineFx _characterOutline;

    /// <summary>
    /// 0 walks toward _rangePos0 facing ScaleX -1; 1 walks toward _rangePos1 facing +1.
    /// </summary>
    private int _moveState;
    private Vector3 _rangePos0;
    private Vector3 _rangePos1;
    private Vector3 _fixedPos;

    /// <summary>
    /// Seconds left in a pause; Update moves the guest only while this is zero or below.
    /// </summary>
    private float _stopTimer;
    /// <summary>
    /// True once the guest has paused near _fixedPos since its last turn; SetMoveState clears it
    /// only when the direction changes.
    /// </summary>
    private bool _hadStopped;
    /// <summary>
    /// Local units per second; InitAnimation replaces it with a random value.
    /// </summary>
    private float _moveSpeed = 30f;
    
    private int _nIndex = -1;
    
    /// <summary>
    /// Not set until the first SetMoveState, but InitAnimation's Stop pauses the guest first and
    /// that pause ends by calling SetMoveState, so no step is taken toward the default.
    /// </summary>
    private Vector3 _destinationPos;
    private GameObject _hpnMark;

    public void Init(CharacterInStage body, Vector3 pos0, Vector3 pos1, Vector3 myPos, int myIndex)
    {
        _body = body;

        CreateEventTrigger();

        if (GetComponent<OutlineFx.OutlineFx>() == null)
        {
            _characterOutline = gameObject.AddComponent<OutlineFx.OutlineFx>();
        }
        else
        {
            _characterOutline = gameObject.GetComponent<OutlineFx.OutlineFx>();
        }

        HideStrokeByGradeColor();
        gameObject.SetActive(true);
        _rangePos0 = pos0;
        _rangePos1 = pos1;
        _fixedPos = myPos;
        _nIndex = myIndex;
        // OnEnable (at AddComponent on the spawned guest, or at SetActive above) ran before the
        // index was set, so the animation is set up again to sort by it.
        InitAnimation();

        // Runs after _body is set, since CheckIsOccurHpn reads the guest's camp and visit record.
        if (CheckIsOccurHpn()) AttachHpnMark();
    }

    private void InitAnimation()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (_skeletonAnimation == null)
        {
            Debug.Log("Skeleton Component is Empty.");
            return;
        }

        // 캐릭터가 보이는 방향 Flip
        _skeletonAnimation.Skeleton.ScaleX = -1f;
        _skeletonAnimation.timeScale = 0.8f;
        _skeletonAnimation.maskInteraction = SpriteMaskInteraction.None;

        // 정렬
        int sortingOrder = 10 + _nIndex;
        // Higher indices draw on top here: index 0 gets order 10, index 4 gets 14.
        var meshRenderer = gameObject.GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = "PopupUI";
        meshRenderer.sortingOrder = sortingOrder;
        _skeletonAnimation.Update(0);
        _skeletonAnimation.state.SetAnimation(0, "walk", true);

        // Next excludes its upper bound, so the speed is 65 to 84 local units per second.
        _moveSpeed = new System.Random().Next(65, 85);

        int rand = new System.Random().Next(0, 10);
        // Random starting direction: even draws give state 0 and odd draws give 1.
        _moveState = rand % 2;

        // Stop replaces the walk and the 0.8 time scale with idle_front at 1 and a 1.5 s pause, so
        // movement starts only when the pause ends.
        Stop();
        _hadStopped = true;
    }

    private void OnEnable()
    {
        InitAnimation();
    }

    public void Destroy()
    {
        _body = null;
        _skeletonAnimation = null;
        // The balloon is parented to this transform, so it is returned to the loader before the
        // guest is despawned.
        DettachHpnMark();
        GetComponent<EventTrigger>().triggers.Clear();
        CharacterResourceLoader.Instance.Despawn(transform);
        Destroy(this);
    }

    private void Update()
    {
        if (_stopTimer <= 0)
        {
            var currentPos = transform.localPosition;

            // 정확하게 딱 도착하기 위해 MoveTowards 사용
            var newPos = Vector3.MoveTowards(currentPos, _destinationPos, _moveSpeed * Time.deltaTime);

            transform.localPosition = newPos;

            // Within 10 local units of its spot and not yet paused on this pass, the guest stops;
            // after the pause it resumes the same way with _hadStopped still true and walks on
            // past.
            if (Vector3.Distance(_fixedPos, currentPos) < 10 && _hadStopped == false)
            {
                Stop();
            }
            else if (Vector3.Distance(_destinationPos, currentPos) < 0.05f)
            {
                // Reaching an end flips direction, for example state 1 at _rangePos1 becomes 0,
                // and that turn clears _hadStopped for the next pass.
                SetMoveState((_moveState + 1) % 2);
            }
        }
        else
        {
            _stopTimer -= Time.deltaTime;

            if (_stopTimer <= 0)
                SetMoveState(_moveState);
        }
    }

    private void SetMoveState(int moveState)
    {
        switch (moveState)
        {
            case 0:
                _skeletonAnimation.Skeleton.ScaleX = -1f;
                _skeletonAnimation.state.SetAnimation(0, "walk", true);
                _destinationPos = _rangePos0;
                break;
            case 1:
                _skeletonAnimation.Skeleton.ScaleX = 1f;
                _skeletonAnimation.state.SetAnimation(0, "walk", true);
                _destinationPos = _rangePos1;
                break;
        }

        // Only a real turn re-arms the pause near _fixedPos; resuming in the same direction keeps
        // it used up.
        if (_moveState != moveState) _hadStopped = false;
        _moveState = moveState;
    }

    private void Stop()
    {
        _skeletonAnimation.state.SetAnimation(0, "idle_front", true);
        _skeletonAnimation.timeScale = 1f;
        _stopTimer = 1.5f;
        _hadStopped = true;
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
        ShowStrokeByGradeColor();

        MouseControl.SetCursor(MouseCursorType.Maginifier);
    }

    private void OnPointerExitDelegate(PointerEventData data)
    {
        HideStrokeByGradeColor();

        MouseControl.SetToDefault();
    }

    private void OnPointerClickDelegate(PointerEventData data)
    {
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

    private void AttachHpnMark()
    {
        // Keeps a single balloon per guest if called again.
        if (_hpnMark != null) return;

        var clone = UILoader.SpawnByPath("Prefabs/Effects/TodayLogBalloonEffect");
        clone.SetParent(this.gameObject.transform);
        // Parented to the guest so it follows the pacing; offset and scale are in the guest's
        // local units.
        clone.localPosition = new Vector3(0f, 3.7f, 0f);
        clone.localScale = Vector3.one * 0.035f;

        _hpnMark = clone.gameObject;
    }

    private void DettachHpnMark()
    {
        if (_hpnMark == null) return;

        UILoader.Despawn(_hpnMark.transform);
        _hpnMark = null;
    }

    private bool CheckIsOccurHpn()
    {
        if (_body == null) return false;

        // Uses the previous period: any period after MORNING maps to the one before it, while
        // MORNING maps to itself.
        PeriodOfDay targetPeriod = PeriodOfDay.MORNING;
        // Free mode reads the period from FM_StageManager, otherwise from StageManager.
        PeriodOfDay curPeriod = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
        if (curPeriod != PeriodOfDay.MORNING)
            targetPeriod = curPeriod - 1;

        // A MOUNTAIN camp reads CampStat_Mou and every other camp reads CampStat_Sea.
        var campStat = _body.Camp == CampType.MOUNTAIN ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea;
        // Returns the isOccurHpn flag of the record the camp stat finds for this visitor and
        // period.
        return campStat.FindUsingInfoAtFacilByVisitor(_body, targetPeriod).isOccurHpn;
    }
}
