/*
 * Drives one count-event gauge in the stage HUD. Init, which runs only once, collects the gauge
 * cells, picks the event controller matching countEventType, and decides whether the UI stays
 * hidden. If the UI stays visible, Init subscribes PlayUpdateUI and PlayActivating to the
 * controller's events and asks the controller to refresh. SetActiveEventControllerUI later adds or
 * removes the same subscriptions, and _isActiveUI prevents subscribing or removing twice. Count
 * text arrives as a string and is read according to the event type: one number, two numbers split
 * by DIConstants.SeparatorChar, or an Anise stock number shown in the label.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 이벤트 카운트 UI
/// </summary>
public class UIEventCountInfo : MonoBehaviour
{
    [SerializeField] private UISprite _imgIcon;
    [SerializeField] private UILabel _labText;

    [SerializeField] private GameObject vfx_activated;

    [SerializeField] private CountEventType countEventType;

    [SerializeField] private Transform _gaugeObj; // 카운트 셀을 그룹화한 오브젝트
    /// <summary>
    /// Filled by SetGaugeCells from the active children of _gaugeObj in child order. Cell i lights
    /// up when the count is above i.
    /// </summary>
    private List<UISprite> _gaugeCells = new List<UISprite>();

    // 아닉세 이벤트에서 사용. 그룹 B는 산 쪽
    [SerializeField] private UISprite _imgIconGroupB;
    [SerializeField] private Transform _gaugeObjGroupB;
    /// <summary>
    /// Filled only for the Anise event type, from _gaugeObjGroupB.
    /// </summary>
    private List<UISprite> _gaugeCellsGroupB = new List<UISprite>();

    /// <summary>
    /// True while PlayUpdateUI and PlayActivating are subscribed to the controller's events.
    /// </summary>
    private bool _isActiveUI = false;

    /// <summary>
    /// Set at the end of Init so a second call returns at once and does not append the gauge cells
    /// again.
    /// </summary>
    private bool mStarted = false;
    public void Init(bool isFreeMode)
    {
        if (mStarted)
        {
            return;
        }

        CountEventController eventCon = null;
        string strName = "";
        bool isInvisible = false;

        SetGaugeCells();

        switch (countEventType)
        {
            // Unknown event types fall back to the simple event controller.
            default:
            case CountEventType.SIMPLE_EVENT:
                eventCon = InnManagerOnStage.Instance.SimpleEventCon;
                // The controller's MAX_NUMBER is inserted into the localized tooltip text.
                strName = string.Format(Localization.Get("STRSYS_UI_EVENTCOUNT_SIMPLE_EVENT"), eventCon.MAX_NUMBER);
                break;

            case CountEventType.BLACKMARKET_EVENT:
                eventCon = InnManagerOnStage.Instance.BlackMarketEventCon;
                strName = string.Format(Localization.Get("STRSYS_UI_EVENTCOUNT_BLACK_MARKET"), eventCon.MAX_NUMBER);

                // 1~2주차: 이벤트 UI 없음 / 3차~45주차~: 이벤트 UI On / 46주차~: 이벤트 UI Off
                if (isFreeMode == false)
                {
                    // Story mode hides this UI by week stage number: 2 and 46 are hidden, while 3
                    // through 45 are shown. Free mode always shows it.
                    int weekStageNum = StageManager.Instance.CurWeekInitData.stageNumber;
                    if (weekStageNum < 3)
                    {
                        isInvisible = true;
                    }
                    else if (weekStageNum > 45)
                    {
                        isInvisible = true;
                    }
                }
                break;

            case CountEventType.BATTLE_EVENT:
                eventCon = InnManagerOnStage.Instance.RumorEventCon;
                strName = string.Format(Localization.Get("STRSYS_UI_EVENTCOUNT_RUMOR_EVENT"), eventCon.MAX_NUMBER);

                // 1~2주차: 이벤트 UI 없음 / 3차~45주차~: 이벤트 UI On / 46주차~: 이벤트 UI Off
                if (isFreeMode == false)
                {
                    int weekStageNum = StageManager.Instance.CurWeekInitData.stageNumber;
                    if (weekStageNum < 3)
                    {
                        isInvisible = true;
                    }
                    else if (weekStageNum > 45)
                    {
                        isInvisible = true;
                    }
                }
                break;

            // 아닉세 이벤트
            case CountEventType.ANISE_EVENT:
                eventCon = InnManagerOnStage.Instance.AniseEventCon;
                strName = string.Format(Localization.Get("STRSYS_UI_EVENTCOUNT_ANISE"), eventCon.MAX_NUMBER);
                // The Anise gauge is always hidden in free mode, and in story mode it follows the
                // controller's IsActive flag.
                if (isFreeMode)
                {
                    isInvisible = true;
                }
                else
                    isInvisible = !InnManagerOnStage.Instance.AniseEventCon.IsActive;
                break;
        }

        // A hidden UI neither subscribes nor sets _isActiveUI, so a later
        // SetActiveEventControllerUI(true) is what subscribes it.
        if (isInvisible)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            _isActiveUI = true;
            eventCon.onCountChanged += PlayUpdateUI;
            eventCon.onCountReachedToMax += PlayActivating;
            // Called after subscribing, so any count update it raises already reaches
            // PlayUpdateUI.
            eventCon.UpdateUI();
        }

        // The tooltip text is set even when the UI is hidden.
        SetToolTipDesc(strName);
        mStarted = true;
    }

    /// <summary>
    /// 긴급 대처 이벤트가 있는 경우 이벤트 카운트 UI와 연회 이벤트 카운트 UI를 이렇게 ON/OFF한다.
    /// </summary>
    public void SetActiveEventControllerUI(bool isActive)
    {
        CountEventController eventCon = null;
        // Same type-to-controller mapping as Init, including the fallback to the simple event.
        switch (countEventType)
        {
            default:
            case CountEventType.SIMPLE_EVENT:
                eventCon = InnManagerOnStage.Instance.SimpleEventCon;
                break;

            case CountEventType.BLACKMARKET_EVENT:
                eventCon = InnManagerOnStage.Instance.BlackMarketEventCon;
                break;

            case CountEventType.BATTLE_EVENT:
                eventCon = InnManagerOnStage.Instance.RumorEventCon;
                break;

            // 아닉세 이벤트
            case CountEventType.ANISE_EVENT:
                eventCon = InnManagerOnStage.Instance.AniseEventCon;
                break;
        }

        // _isActiveUI makes repeated calls with the same value log a message and do nothing, so
        // the handlers are never added or removed twice.
        if (isActive)
        {
            if (_isActiveUI)
            {
                Debug.Log(string.Format("This UI of eventController -{0}- is aleady actived.", countEventType));
                return;
            }
            else
            {
                _isActiveUI = true;
                eventCon.onCountChanged += PlayUpdateUI;
                eventCon.onCountReachedToMax += PlayActivating;
                eventCon.UpdateUI();

                this.gameObject.SetActive(true);
            }
        }
        else
        {
            if (!_isActiveUI)
            {
                Debug.Log(string.Format("This UI of eventController -{0}- is aleady deactived.", countEventType));
                return;
            }
            else
            {
                _isActiveUI = false;
                // Removes the same method groups that were added, so the controller stops driving
                // this gauge.
                eventCon.onCountChanged -= PlayUpdateUI;
                eventCon.onCountReachedToMax -= PlayActivating;
                eventCon.UpdateUI();

                this.gameObject.SetActive(false);
            }
        }
    }

    private void PlayUpdateUI(string text)
    {
        switch (countEventType)
        {
            default:
            case CountEventType.SIMPLE_EVENT:
            case CountEventType.BLACKMARKET_EVENT:
                // short.Parse throws on text that is not a number or is outside the short range,
                // and the result is widened to int.
                int current = short.Parse(text);
                SetGauge(current);
                PlayScaleAnim(_imgIcon.gameObject);
                break;

            case CountEventType.BATTLE_EVENT:
                // Expects at least two parts. The first is passed as the mountain count and the
                // second as the seaside count.
                string[] txts = text.Split(DIConstants.SeparatorChar);
                int numForA = short.Parse(txts[0]);
                int numForB = short.Parse(txts[1]);
                SetGauge(numForA, numForB);
                PlayScaleAnim(_imgIcon.gameObject);
                break;
            
            // 아닉세 이벤트
            case CountEventType.ANISE_EVENT:
            
                // Anise uses the one-argument overload, which only writes the number into the
                // label and leaves the gauge cells untouched.
                int mouNum = short.Parse(text);
                SetGaugeForAniseEventOnly(mouNum);
                PlayScaleAnim(_imgIcon.gameObject);
            
                break;
        }
    }

    /// <summary>
    /// Cells below curNum turn dark and the rest turn light at 0.65 alpha. For example, curNum 2
    /// with 5 cells darkens cells 0 and 1 and lightens cells 2 to 4.
    /// </summary>
    private void SetGauge(int curNum)
    {
        for (int i = 0; i < _gaugeCells.Count; i++)
        {
            if (i < curNum)
            {
                _gaugeCells[i].color = UIColor.Gray700;
            }
            else
            {
                _gaugeCells[i].color = UIColor.Gray200;
                _gaugeCells[i].alpha = 0.65f;
            }
        }
    }

    /// <summary>
    /// Seaside cells fill first, then mountain cells. Mountain 2 and seaside 1 on 5 cells gives
    /// cell 0 seaside, cells 1 and 2 mountain, and cells 3 and 4 light.
    /// </summary>
    private void SetGauge(int mouNum, int seaNum)
    {
        int totalNum = mouNum + seaNum;
        for (int i = 0; i < _gaugeCells.Count; i++)
        {
            if (i < totalNum)
            {
                if (i < seaNum)
                {
                    _gaugeCells[i].color = UIColor.CampSeaside;
                }
                else
                {
                    _gaugeCells[i].color = UIColor.CampMountain;
                }
            }
            else
            {
                _gaugeCells[i].color = UIColor.Gray200;
                _gaugeCells[i].alpha = 0.65f;
            }
        }
    }

    
    // 아닉세 이벤트
    private void SetGaugeForAniseEventOnly(int mouNum, int seaNum, int innNum)
    {
        // The label shows innNum, the main gauge shows the seaside count, and group B shows the
        // mountain count.
        _labText.text = string.Format("{0}", innNum);
        _labText.gameObject.SetActive(true);
        
        // 바다 카운트
        for (int i = 0; i < _gaugeCells.Count; i++)
        {
            if (i < seaNum)
            {
                _gaugeCells[i].color = UIColor.CampSeaside;
            }
            else
            {
                _gaugeCells[i].color = UIColor.Gray200;
                _gaugeCells[i].alpha = 0.65f;
            }
        }
        
        // 바미 카운트
        for (int i = 0; i < _gaugeCellsGroupB.Count; i++)
        {
            if (i < mouNum)
            {
                _gaugeCellsGroupB[i].color = UIColor.CampMountain;
            }
            else
            {
                _gaugeCellsGroupB[i].color = UIColor.Gray200;
                _gaugeCellsGroupB[i].alpha = 0.65f;
            }
        }
    }
    
    // 아닉세 이벤트 Future
    private void SetGaugeForAniseEventOnly(int cbStock)
    {
        // Shows only the stock number in the label.
        _labText.text = string.Format("{0}", cbStock);
        _labText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs when the controller reports its maximum count. It turns on the activation effect, and
    /// for Anise it also marks the event on this turn's timeline.
    /// </summary>
    private void PlayActivating()
    {
        vfx_activated.SetActive(true);
        if (countEventType == CountEventType.ANISE_EVENT)
        {
            StageView.Instance.uiTimelineTable.SetAniseEventThisTurn();
        }
    }

    /// <summary>
    /// Scales the object to 1.3 over 0.15 seconds, then reuses the same tween to scale from its
    /// current size back to 1.
    /// </summary>
    private void PlayScaleAnim(GameObject obj)
    {
        float scaleMag = 1.3f;
        var twS = TweenScale.Begin(obj, 0.15f, Vector3.one * scaleMag);
        twS.SetOnFinished(() =>
        {
            twS.from = obj.transform.localScale;
            twS.to = Vector3.one;
            twS.ResetToBeginning();
            twS.PlayForward();
        });
    }
    
    // 아닉세 전용 팝업 효과
    private void PlayScaleAnimForAniseEventOnly(CampType recentCamp)
    {
        // Mountain pops the group B icon and seaside pops the main icon; other camp values play
        // nothing.
        GameObject go = _imgIcon.gameObject;
        GameObject goB = _imgIconGroupB.gameObject;

        switch (recentCamp)
        {
            case CampType.MOUNTAIN:
                PlayScaleAnim(goB);
                break;
            case CampType.SEASIDE:
                PlayScaleAnim(go);
                break;
        }
    }

    private void SetToolTipDesc(string tooltipDesc)
    {
        // The tooltip is set only when the icon carries a UIShowToolip, and the Anise type gives
        // its group B icon the same text.
        UIShowToolip tooltip = _imgIcon.GetComponent<UIShowToolip>();
        if (tooltip != null)
        {
            tooltip.tooltipDesc = tooltipDesc;
        }

        // 아닉세 이벤트 툴팁 설명
        if (countEventType == CountEventType.ANISE_EVENT)
        {
            UIShowToolip tooltipGroupB = _imgIconGroupB.GetComponent<UIShowToolip>();
            if (tooltipGroupB != null)
            {
                tooltipGroupB.tooltipDesc = tooltipDesc;
            }
        }
    }

    /// <summary>
    /// Every type collects the main gauge cells, and Anise also collects the group B cells.
    /// </summary>
    private void SetGaugeCells()
    {
        SetGaugeCellsByGaugeObjs();

        if (countEventType == CountEventType.ANISE_EVENT)
        {
            HideGaugeCells_TempAnise();
        }
    }

    /// <summary>
    /// Adds only active children that carry a UISprite. It appends without clearing, so the
    /// once-only guard in Init keeps the lists from doubling.
    /// </summary>
    private void SetGaugeCellsByGaugeObjs(bool isByGroupB = false)
    {
        Transform gaugeRoot = isByGroupB ? _gaugeObjGroupB : _gaugeObj;
        List<UISprite> buffer = isByGroupB ? _gaugeCellsGroupB : _gaugeCells;
        
        for (int i = 0; i < gaugeRoot.childCount; i++)
        {
            Transform gauge = gaugeRoot.GetChild(i);
            if (gauge && gauge.gameObject.activeSelf)
            {
                UISprite sprt = gauge.GetComponent<UISprite>();
                if (sprt != null && sprt.gameObject.activeSelf)
                {
                    buffer.Add(sprt);
                }
            }
        }
    }

    private void HideGaugeCells_TempAnise()
    {
        SetGaugeCellsByGaugeObjs(true);
    }
}
