/*
 * Shows one quest as a pooled NGUI card: title, camp flag, goal text with turn notices, and a look
 * chosen through UIStateControl. Init stores the quest and runs UpdateCardUI, which rebuilds the
 * labels and applies any state change; a successful done state draws strike-through lines and an
 * ERROR state shrinks the card and clears it. ClearQuestItem resets the card, calls the dispawn
 * callback set by the owning list, and returns the object to UILoader. Language changes re-run
 * UpdateLabels. With _isResult set, turn notices, strike-throughs and state animations are
 * skipped, the illustration is shown and hovering shows a tooltip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIQuestCard : MonoBehaviour
{
    public UIButton questCardButton;

    private string _prevProgressInfo = "";
    private QuestState _uiQuestCardState;
    private Quest _refQuestItem;

    [SerializeField] private UIStateControl _uiStateCtrl;
    [SerializeField] private GameObject _animCardRoot;
    [SerializeField] private UILabel _txtTitle;
    [SerializeField] private TMP_Text _txtGoal;
    [SerializeField] private UISprite _imgCampFlag;
    [SerializeField] private UISprite _imgCardIllust;
    [SerializeField] private GameObject[] _imgStrikeThroughs;
    [SerializeField] private GameObject _refreshEffect;
    [SerializeField] private GameObject _effectLastTurn;

    [SerializeField] private bool _isResult;

    private Action _callbackDispawn;
    public Quest RefQuestItem => _refQuestItem;
    private bool _isAppeared;
    public bool IsAppeared => _isAppeared;

    /// <summary>
    /// Fallback goal font size; Awake replaces it with the prefab's size, and UpdateLabels returns
    /// to it for short goals.
    /// </summary>
    int fontSizeGoalOrigin = 32;

    private void Awake()
    {
        TweenScale tweenScale = _animCardRoot.GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            // Whenever the card-root scale tween ends the list relayouts, since card size feeds
            // the table positions.
            tweenScale.SetOnFinished(
                new EventDelegate.Callback(
                    () =>
                    {
                        StageView.Instance.UIQuestCardList.RepositionCardGrid();
                    }
                )
            );
        }

        fontSizeGoalOrigin = (int)_txtGoal.fontSize;

        // Rebuilds labels on language change; OnDestroy removes the handler so the static event
        // holds no destroyed card.
        Localization.onLocalize += UpdateLabels;
    }

    private void OnDestroy()
    {
        Localization.onLocalize -= UpdateLabels;

    }

    public void SetCallback(Action callback)
    {
        _callbackDispawn = callback;
    }

    public void Init(Quest questItem, bool isForQuickLoadInProgress = false)
    {
        gameObject.SetActive(true);
        _refQuestItem = questItem;
        InitCardInfo();
    }

    private void InitCardInfo()
    {
        if (_refQuestItem == null) { return; }

        name = $"({_refQuestItem.RemainedTurn}T)UIQuestCard_{_refQuestItem.UName}";

        // NOTE: result로 사용되는 경우, 이미지 보여주도록 추가
        if (_isResult && _imgCardIllust != null)
        {
            _imgCardIllust.spriteName = _refQuestItem.ThumbIconImg ?? "";
        }

        UpdateCardUI();
        gameObject.SetActive(true);
        questCardButton.isEnabled = true;
    }

    public void ClickQuestCard()
    {
        // Clicks do nothing while a skill or happening is in progress or once the card shows a
        // done quest.
        if (SkillManager.Instance.IsOnSkillProgress || HappeningCaseManager.Instance.IsOnHpnProgress) { return; }
        if (_uiQuestCardState == QuestState.DONE) { return; }

        QuestInfoPopup.Instance.ShowQuestInfo(_refQuestItem);
    }

    public void OnHover(bool state)
    {
        if (state == true && _isResult == true)
        {
            // The tooltip sits 0.09 world units above the card; the label text serves cards filled
            // by Init(QuestData), which stores no quest.
            Vector3 tootipPos = new Vector3(transform.position.x, transform.position.y + 0.09f, transform.position.z);
            CommonToolTip.Instance.Show(_refQuestItem != null ? _refQuestItem.L10N_Title : _txtTitle.text, tootipPos);
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    public void UpdateCardUI()
    {
        UpdateLabels();
        UpdateUIState();
    }

    private void UpdateLabels()
    {
        if (_refQuestItem == null) { return; }


        // Done cards get "(Z)", others "()"; by ordinal comparison ')' sorts before 'Z', so done
        // cards come after the rest in name order.
        var tempName = _refQuestItem.State == QuestState.DONE ? "Z" : "";
        name = "(" + tempName + ")UIQuestCard_" + _refQuestItem.UName;

        string progressGoal = _refQuestItem.L10N_DescSuccess??"";

        if (_isResult == false && _refQuestItem.IsLimitedTurnQuest == true)
        {
            // With RemainedTurn below 1 a red last-turn line appears; otherwise the count shown is
            // RemainedTurn + 1, so 2 displays as 3. Done quests get neither line.
            if (_refQuestItem.RemainedTurn < 1 && _refQuestItem.State != QuestState.DONE)
            {
                _effectLastTurn.SetActive(true);
                progressGoal += "\n<color=#" + ColorUtility.ToHtmlStringRGB(UIColor.Red) + ">- " + Localization.Get("STRSYS_UI_QUESTCARD_LASTTURN") + "</color>";
            }
            else if(_refQuestItem.State != QuestState.DONE)
            {
                _effectLastTurn.SetActive(false);
                progressGoal += "\n- " + string.Format(Localization.Get("STRSYS_UI_QUESTCARD_REMAINTURN"), _refQuestItem.RemainedTurn + 1);
            }
            else
            {
                _effectLastTurn.SetActive(false);
            }
        }

        _txtTitle.text = _refQuestItem.L10N_Title;
        _imgCampFlag.spriteName = _refQuestItem.Camp == CampType.SEASIDE ? "campflag_s_1" :
                                       _refQuestItem.Camp == CampType.MOUNTAIN ? "campflag_s_2" : "campflag_s_3";
        // Lengths for the font-size choice are measured after the rich-text replacement but before
        // the color wrapper is added: 60 characters gives size 30, 80 gives 28, 40 keeps the
        // original.
        progressGoal = UITextReplacer.ReplaceToRichText(progressGoal, true);
        _txtGoal.text = GetGoalTextColor(progressGoal, _refQuestItem.State);

        //카드 사이즈별로 폰트 크기를 조정
        if (progressGoal.Length > 70)
        {
            _txtGoal.fontSize = 28;
        }
        else if (progressGoal.Length > 50)
        {
            _txtGoal.fontSize = 30;
        }
        else
        {
            _txtGoal.fontSize = fontSizeGoalOrigin;
        }

        //카드가 받쳐줄 수 있는 높이 32(130-97) * 3줄 
        if (_txtGoal.preferredHeight > 100 && _txtGoal.fontSize > 31)
        {
            _txtGoal.fontSize = 28;
        }

        //카드 뒷면 백판 세로값 조절
        UISprite cardBackSprite = questCardButton.GetComponent<UISprite>();
        if (cardBackSprite != null)
        {
            // Read after the text and font size are set, so the backing follows the final goal
            // height plus 12 pixels.
            cardBackSprite.height = (int)_txtGoal.preferredHeight + 12;
        }

        // Only a changed goal text replays the refresh effect and bounce, so refreshes with the
        // same text leave the card still.
        if (_prevProgressInfo != progressGoal)
        {
            _prevProgressInfo = progressGoal;

            _refreshEffect.GetComponent<TweenRestartOnEnable>()?.Play(true);
            // A coroutine cannot start on an inactive object, so the bounce is skipped while the
            // card or list is hidden.
            if (StageView.Instance.UIQuestCardList.gameObject.activeSelf && gameObject.activeSelf) // 애니메이션 플레이 가능할 때만 실행
            {
                StartCoroutine(PlayRefreshFeedback());
            }
        }

        StageView.Instance.UIQuestCardList.RepositionCardGrid();
    }

    private IEnumerator PlayRefreshFeedback()
    {
        // NOTE: 카드 크기를 키웠다 되돌리는 피드백
        LeanTween.scale(_animCardRoot, Vector3.one * 1.1f, 0.1f);
        // Holds the enlarged size briefly before shrinking back; the relayout runs once the card
        // is back to full size.
        yield return new WaitForSeconds(0.15f);
        LeanTween.scale(_animCardRoot, Vector3.one, 0.1f)
        .setOnComplete(() =>
        {
            StageView.Instance.UIQuestCardList.RepositionCardGrid();
        });
    }

    private void UpdateUIState()
    {
        if (_refQuestItem == null) { return; }
        // Acts only on a state change; ClearQuestItem sets NOT_DRAW so a reused card applies its
        // new quest's state.
        if (_uiQuestCardState == _refQuestItem.State) { return; }

        string state = "";

        switch (_refQuestItem.State)
        {
            case QuestState.IN_PROGRESS:
                state = "Using"; break;
            case QuestState.DONE:
                if (_refQuestItem.IsSuccess)
                    state = "Done";
                else
                    state = "Failed";
                StageView.Instance.UIQuestCardList.RepositionCardGrid();
                break;
            default:
                state = "Normal"; break;
        }

        _uiQuestCardState = _refQuestItem.State;
        _uiStateCtrl.SetState(state);

        StartMoving(_refQuestItem.State);

    }

    public void StartMoving(QuestState questItemState)
    {
        if (_isResult == true) { return; }

        if (questItemState == QuestState.DONE && _refQuestItem.IsSuccess == true)
        {
            // Integer division by 30 gives the goal's line count, and one line fewer is struck: a
            // height of 95 gives 3, striking the first 2 lines.
            int preferredH = (int)_txtGoal.preferredHeight / 30;

            for (int i = 0; i < _imgStrikeThroughs.Length; ++i)
            {

                if (i < preferredH - 1)
                    _imgStrikeThroughs[i].SetActive(true);
            }
        }

        if (questItemState == QuestState.ERROR)  //failed
        {
            // Failed cards shrink to zero over 0.15 s and are cleared when the tween finishes; the
            // sound plays at once.
            TweenScale.Begin(gameObject, 0.15f, new Vector3(0, 0, 0))
                .SetOnFinished(
                    new EventDelegate.Callback(
                        () =>
                        {
                            StopMoving();
                        }
                    )
                );

            SoundManager.Instance.PlaySoundByName("sfx_card_executed", 0f);
        }
    }

    private void StopMoving()
    {
        ClearQuestItem();
    }

    public void ClearQuestItem()
    {
        // Resets every per-quest field so the pooled object starts from defaults when spawned
        // again.
        _refQuestItem = null;
        name = "UIQuestCard";
        questCardButton.isEnabled = false;
        _isAppeared = false;
        _prevProgressInfo = "";
        _uiQuestCardState = QuestState.NOT_DRAW;
        _effectLastTurn.SetActive(false);
        for (int i = 0; i < _imgStrikeThroughs.Length; ++i)
        {
            _imgStrikeThroughs[i].SetActive(false);
        }
        gameObject.SetActive(false);

        // The callback is dropped after one call so a later clear cannot repeat the list's
        // removal; despawn comes last, after the list has updated.
        _callbackDispawn?.Invoke();
        _callbackDispawn = null;

        UILoader.Despawn(transform);
    }

    public void PlayCardDraw(bool isActive)
    {
        _animCardRoot.SetActive(isActive);

        // Passing false hides the card root without resetting the appeared flag; only
        // ClearQuestItem resets it.
        if(isActive == true)
        {
            _isAppeared = true;
        }
    }

    private string GetGoalTextColor(string goalText, QuestState state)
    {
        Color color;

        // Color is the same for every state; only done quests differ, dimmed to 0.3 alpha.
        switch (state)
        {
            case QuestState.IN_PROGRESS:
                color = UIColor.Gray600;
                _txtGoal.alpha = 1; break;

            case QuestState.DONE:
                color = UIColor.Gray600;
                _txtGoal.alpha = 0.3f; break;

            default:
                color = UIColor.Gray600;
                _txtGoal.alpha = 1; break;
        }

        return $"<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + goalText + "</color>";
    }

    /// <summary>
    /// Sets only title, camp flag and illustration; with no quest stored, UpdateCardUI on this card
    /// does nothing.
    /// </summary>
    public void Init(QuestData questItem)    //로컬데이터 사용, 완료페이지에서만 사용
    {
        gameObject.SetActive(true);

        if (_isResult && _imgCardIllust != null)
        {
            _imgCardIllust.spriteName = questItem.thumbIconImg ?? "";
        }

        _txtTitle.text = questItem.L10N_Title;
        _imgCampFlag.spriteName = questItem.campType == CampType.SEASIDE ? "campflag_s_1" :
                                       questItem.campType == CampType.MOUNTAIN ? "campflag_s_2" : "campflag_s_3";
    }
}
