/*
 * Builds one camp's end-of-day checkout panel. Init picks the mountain or seaside camp stats, then
 * fills the turn headings, the visitor thumbnail grid and the day's totals, and sets the checkout
 * staff sprite. The filtered list of staying visitors also drives a walk-on animation: a character
 * is created for each visitor, held hidden, and released 0.2 seconds later to walk to its tile
 * slot. _movingCharacterCount rises for every walk started and falls as each one finishes, so
 * IsCharactersMoving reports whether a walk is still running. PlayCheckoutCharactersOut walks the
 * same characters off with a callback for each character, and ResetAllCheckoutCharacters destroys
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class UICheckoutVisitorList : MonoBehaviour
{
    [SerializeField]
    private UISprite _bar_CampFlagBg;
    [SerializeField]
    private UISprite _bar_CampIcon;

    [SerializeField]
    private UILabel _total_txtVisitorNum;
    [SerializeField]
    private UILabel _total_txtIncome;
    [SerializeField]
    private UILabel _labelDoubt;
    [SerializeField]
    private UILabel _labelFameA;
    [SerializeField]
    private UILabel _labelFameB;
    [SerializeField]
    private UILabel _labelFameC;

    [SerializeField]
    private List<UILabel> _timeTable_txtTurns;

    [SerializeField]
    private GameObject _objTooltip;

    [SerializeField]
    private UIGrid _grid_allVisitors;
    [SerializeField]
    private List<UICharacterThumbForCapInfo> _uiCheckoutVisitors;

    [SerializeField]
    private UIStateControl _listState;

    [SerializeField]
    private GameObject _bgSkeleton;

    // 캐릭터 연출 관련
    [SerializeField]
    private List<GameObject> _charTilemap; // 캐릭터 프리팹
    [SerializeField]
    private GameObject _comeInPoint;       // 등장하는 위치
    [SerializeField]
    private GameObject _goOutPoint;        // 퇴장하는 위치
    [SerializeField]
    private GameObject _checkOutPoint;     // 손님과 매칭되는 체크아웃 포지션

    [SerializeField]
    private UISprite _imgCheckoutStaff;

    [SerializeField]
    private CampType _camp;

    /// <summary>
    /// Stats of the camp this panel shows. It is assigned at the top of Init and read by every list
    /// and total step after it, so it is null until Init runs.
    /// </summary>
    private CampStatOnStage _refCampStat = null;
    /// <summary>
    /// Characters created by CreateCheckoutCharacter, in visitor order. The index here matches the
    /// tile slot index in _charTilemap used by PlayCheckoutCharactersIn. Only
    /// ResetAllCheckoutCharacters empties it.
    /// </summary>
    private List<CharacterForCheckout> _charsForCheckout = new List<CharacterForCheckout>();

    /// <summary>
    /// Held only when there are no characters to walk out, for DelayCallback to fire.
    /// </summary>
    private Action _callbackMoving = null;
    /// <summary>
    /// Walks in progress. It goes up once per created character and once per walk-out started, and
    /// down in each walk's completion callback.
    /// </summary>
    private int _movingCharacterCount = 0;
    
    /// <summary>
    /// True while any walk-in or walk-out has not yet reported completion.
    /// </summary>
    public bool IsCharactersMoving { get { if (_movingCharacterCount == 0) { return false; } return true; } }

    
    public void Init()
    {
        // Any camp value other than MOUNTAIN gets the seaside stats.
        _refCampStat = _camp == CampType.MOUNTAIN
            ? InnManagerOnStage.Instance.CampStat_Mou
            : InnManagerOnStage.Instance.CampStat_Sea;

        // All three steps read _refCampStat, so they must stay after the assignment above.
        InitTurnInfo();
        InitVisitorList();
        InitTotalInfoOnDay();

        // Each camp shows its own worker's checkout image when that worker is indoors and the NONE
        // image otherwise; other camp values leave the sprite unchanged.
        switch (_camp)
        {
            case CampType.MOUNTAIN:
                WorkerType workerTypeForMou = CommonMethods.IsBamiIndoor ? WorkerType.BAMI : WorkerType.NONE; // 체크아웃 바미의 이미지
                _imgCheckoutStaff.spriteName = DICommonResourceNames.GetSpriteName_ForCheckoutStaff(workerTypeForMou);
                break;

            case CampType.SEASIDE:
                WorkerType workerTypeForSea = CommonMethods.IsSaraIndoor ? WorkerType.SARA : WorkerType.NONE; // 체크아웃 사라의 이미지
                _imgCheckoutStaff.spriteName = DICommonResourceNames.GetSpriteName_ForCheckoutStaff(workerTypeForSea);
                break;
        }
    }

    private void InitTurnInfo()
    {
        // Free mode counts turns within the week, and story mode uses the stage turn count.
        int todayTurn = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        // Label i shows todayTurn - 3 + i, so the headings end three slots after the current
        // turn's offset. For example, turn 10 with four labels gives 7T, 8T, 9T, 10T.
        for (int i = 0; i < _timeTable_txtTurns.Count; i++)
        {
            _timeTable_txtTurns[i].text = string.Format("{0}T", todayTurn - 3 + i);
        }
    }

    /// <summary>
    /// Fills the thumbnail grid from the staying visitors and then starts their walk-on animation
    /// with the same filtered list.
    /// </summary>
    private void InitVisitorList()
    {
        // 해당 캠프에 체크인되어 있는 방문객들만 추출, 연회 이벤트
        List<CharacterInStage> visitors = _refCampStat.VisitorsOnDay.FindAll(x => x.NoStayType == NoStayType.STAY);
        List<CharacterInStage> noStayGuests = _refCampStat.VisitorsOnDay.FindAll(x => x.NoStayType != NoStayType.STAY);

        // suite room 이용 여부 보여줘야 여부 확인
        bool hasSuiteGuestAtStage = _refCampStat.HasSuiteRoom && !InnTileManager.Instance.HasGuestOnSuite(_refCampStat.Camp);

        // 멀티 스테이 배치 아닌 손님은 체크아웃 명단에 뜨지 않아야 함.
        if (StageView.Instance.IsFreeMode == false && visitors != null && visitors.Count > 0)
        {
            // 멀티 스테이 start 아니고 asis 여관에서 만난 건 아닌 손님 체크아웃에서 제외
            visitors.RemoveAll(x => !InnEventManager.Instance.IsMultiStayGuestAtTodayOnStage(x.UName));
        }

        // With no staying visitors the list goes to its Disabled state and the grid is hidden, but
        // CreateCheckoutCharacter is still called below.
        if (visitors == null || visitors.Count == 0)
        {
            _listState.SetState("Disabled");
            _grid_allVisitors.gameObject.SetActive(false);
        }
        else
        {
            _listState.SetState("Normal");
            _grid_allVisitors.gameObject.SetActive(true);

            // One flag per check-in period. The period marker is drawn only on the first thumbnail
            // of each period, so periods 0, 0, 1 put markers on slots 0 and 2. The cast period
            // value must be 0 to 3 to index this array.
            bool[] isShowedPeriod = new bool[4] {false, false, false, false};
            for (int i = 0; i < _uiCheckoutVisitors.Count; i++)
            {
                // Each slot falls into one of three cases. With 3 visitors, MaxCapacity_All 5 and
                // 6 slots, slots 0 to 2 show visitors, 3 and 4 are empty, and 5 is hidden. A slot
                // at or past capacity is hidden even if a visitor exists for it.
                if (i >= visitors.Count && i < _refCampStat.MaxCapacity_All)
                {
                    // When the camp has a suite room with no guest on it, the last slot within
                    // capacity is drawn as an empty suite instead of a plain empty slot.
                    if (hasSuiteGuestAtStage && i == _refCampStat.MaxCapacity_All - 1)
                    {
                        _uiCheckoutVisitors[i].SetEmptySuite();
                    }
                    else
                    {
                        _uiCheckoutVisitors[i].SetEmpty();
                    }

                    _uiCheckoutVisitors[i].gameObject.SetActive(true);
                }
                else if (i >= _refCampStat.MaxCapacity_All)
                {
                    _uiCheckoutVisitors[i].gameObject.SetActive(false);
                }
                else
                {
                    _uiCheckoutVisitors[i].SetCharacterThumbnail(visitors[i]);
                    if (!isShowedPeriod[(int)visitors[i].CheckInPeriod])
                    {
                        isShowedPeriod[(int)visitors[i].CheckInPeriod] = true;
                        _uiCheckoutVisitors[i].ShowCheckPeriod(visitors[i].CheckInPeriod);
                    }

                    _uiCheckoutVisitors[i].gameObject.SetActive(true);
                }
            }
            

            // Re-lays out the grid after the slots have been switched on or off.
            _grid_allVisitors.Reposition();
        }

        // 체크아웃 사람들도 이동연출
        CreateCheckoutCharacter(visitors);
    }
    
    // 체크아웃에서 나가는 캐릭터 연출.
    private void CreateCheckoutCharacter(List<CharacterInStage> visitors)
    {
        // Characters are parented under the first tile marker's parent, start at the come-in point
        // at scale 52, and count as moving from creation, so IsCharactersMoving is already true
        // before the walk begins.
        for (int i = 0; i < visitors.Count; i++)
        {
            CharacterForCheckout character = CharacterCreator.CreateUICheckoutCharacter(visitors[i], i, _charTilemap[0].transform.parent);
            character.transform.localPosition = _comeInPoint.transform.localPosition;
            character.transform.localScale = Vector3.one * 52;
            _charsForCheckout.Add(character);

            _movingCharacterCount++;
        }

        // 다음 프레임에 한 명씩 이동 시작
        _charTilemap[0].transform.parent.gameObject.SetActive(false);
        // The shared parent stays hidden until PlayCheckoutCharactersIn shows it again 0.2 seconds
        // later. The call is made by name, so nameof keeps it tied to the method.
        Invoke(nameof(PlayCheckoutCharactersIn), 0.2f);
    }

    /// <summary>
    /// Character i walks to _charTilemap[i], so there must be at least as many tile markers as
    /// characters. Each finished walk lowers the moving count raised at creation.
    /// </summary>
    public void PlayCheckoutCharactersIn()
    {
        _charTilemap[0].transform.parent.gameObject.SetActive(true);
        for (int i = 0; i < _charsForCheckout.Count; i++)
        {
            string spawnID = _charsForCheckout[i].SpawnID;
            _charsForCheckout[i].PlayComeIn(_charTilemap[i].transform.position, () =>
            {
                _movingCharacterCount--;
            });
        }
    }

    /// <summary>
    /// With no characters, the callback is deferred 0.05 seconds through DelayCallback, so the
    /// caller still gets exactly one call. Otherwise the callback runs once per character as each
    /// walk-out finishes, so three characters give three calls.
    /// </summary>
    public void PlayCheckoutCharactersOut(Action callback)
    {
        if (_charsForCheckout.Count == 0)
        {
            // Only one pending callback is held, so a second call before the delay fires replaces
            // the first.
            _callbackMoving = callback;
            Invoke(nameof(DelayCallback), 0.05f);
            return;
        }
        for (int i = 0; i < _charsForCheckout.Count; i++)
        {
            string spawnID = _charsForCheckout[i].SpawnID;
            // Each character walks through the checkout point to the exit point, and its index i
            // is passed along.
            _charsForCheckout[i].PlayGoOut(_checkOutPoint.transform.position, _goOutPoint.transform.position, i, () =>
            {
                _movingCharacterCount--;
                callback?.Invoke();
            }); 
            _movingCharacterCount++;
        }
    }

    /// <summary>
    /// Clears the stored callback after running it, so a later delayed call does not repeat it.
    /// </summary>
    private void DelayCallback()
    {
        _callbackMoving?.Invoke();
        _callbackMoving = null;
    }

    /// <summary>
    /// Ignores characters no longer in the list, so a character is removed and destroyed at most
    /// once.
    /// </summary>
    private void ResetCheckoutCharacter(CharacterForCheckout visitor)
    {
        if (_charsForCheckout.Contains(visitor))
        {
            _charsForCheckout.Remove(visitor);
            visitor.Destroy();
        }
    }

    public void ResetAllCheckoutCharacters()
    {
        if (_charsForCheckout.Count == 0)
            return;

        // Walks backwards because each call removes the current entry from the list.
        for (int i = _charsForCheckout.Count - 1; i >= 0; i--)
        {
            ResetCheckoutCharacter(_charsForCheckout[i]);
        }
    }

    /// <summary>
    /// Fills the day's totals from the camp's all-day stat sum.
    /// </summary>
    private void InitTotalInfoOnDay()
    {
        //카운트 개수 = 방문한 방문객 수
        //카운트 전체 개수 = 실제 방문객이 묵은 방 수
        var visitorVarShowedCheckout = _refCampStat.CalculateCampStatsVarInAllDay();

        // Income always gets a leading plus sign.
        _total_txtIncome.text = string.Format("+{0}", visitorVarShowedCheckout.income);
        // Visitors currently in the camp's room tiles over the number of thumbnail slots, for
        // example 3/6.
        _total_txtVisitorNum.text = string.Format("{0}/{1}", _refCampStat.RoomTiles.Sum(x => x.Visitors.Count), _uiCheckoutVisitors.Count);
        // Zero doubt shows "-". A positive value gets a plus, so 5 shows "+5", and a negative
        // value keeps its own sign, so -2 shows "-2".
        if (visitorVarShowedCheckout.doubt == 0)
        {
            _labelDoubt.text = "-";
        }
        else if (visitorVarShowedCheckout.doubt >= 0)
        {
            _labelDoubt.text = string.Format("+{0}", visitorVarShowedCheckout.doubt);
        }
        else
        {
            _labelDoubt.text = string.Format("{0}", visitorVarShowedCheckout.doubt);
        }
        // Fame A always gets a leading plus sign.
        _labelFameA.text = string.Format("+{0}", visitorVarShowedCheckout.famousA);
    }

    /// <summary>
    /// First turn of the current day, at four turns per day. For example, day 3 gives 3 * 4 - 3 =
    /// 9, in free mode using the day within the week.
    /// </summary>
    private int TodayTurn
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.DayCount * 4 - 3;
            }
            else
            {
                return FM_StageManager.Instance.DayCountOnWeek * 4 - 3;
            }
        }
    }
}
