/*
 * Shows the notices that are due at the start of a turn. OnEnter decides whether a popup is
 * needed. If one is shown, the phase requires user ready and the last popup's close callback calls
 * ExecuteAction. CheckEndPhase waits until every character's action has ended, then stops the
 * moving sound and repositions the happening and quest card grids.
 */
using UnityEngine;

public class Phase_PreNotice : Phase
{
    private bool _isRequiresUserReady;

    public override PhaseType Type { get => PhaseType.PreNotice; }
    public override bool IsRequireUserReady => _isRequiresUserReady;

    protected override void OnEnter()
    {
        _isRequiresUserReady = CheckAndPopupNotice();
        if (_isRequiresUserReady)
            MouseControl.SetCursor(MouseCursorType.FinishLoading);
    }

    protected override void OnExecute() { }

    protected override void OnQuit() { }

    public override bool CheckEndPhase()
    {
        foreach (CharacterInStage unit in CharacterManager.Instance.Characters)
        {
            if (!unit.ActionController.IsEndAction) return false;
        }
        SoundManager.Instance.StopMovingSound();

        StageView.Instance.UIHpnCardList.RepositionCardGrid();
        StageView.Instance.UIQuestCardList.RepositionCardGrid();

        return true;
    }

    /// <summary>
    /// Two conditions are checked: a wispie shop turn in free mode, which also stocks the shop, and
    /// a pending quest or happening notice. When both hold, the turn notice opens only after the
    /// wispie help popup closes, so ExecuteAction runs once at the end of the chain. Returns true
    /// whenever any popup was shown.
    /// </summary>
    private bool CheckAndPopupNotice()
    {
        bool isProceedingStory1 = false;
        bool isProceedingStory2 = false;
        if (StageView.Instance.IsFreeMode && FM_StageManager.Instance.IsTurnToOpenWispieShop)
        {
            isProceedingStory1 = true;
            FM_StageManager.Instance.SetWispieShopItem();
        }

        if (QuestManager.Instance.NeedsNoticeOnThisTurn || HappeningCaseManager.Instance.NeedsNoticeOnThisTurn)
            isProceedingStory2 = true;

        System.Action callbackExecute = () => { ExecuteAction(); };
        if (isProceedingStory1 && isProceedingStory2)
        {
            WispiesHelpPopup.Instance.Show(() => { HappeningNoticePopup.Instance.ShowTurnNoticePopup(callbackExecute); });
            return true;
        }
        else if (isProceedingStory2)
        {
            HappeningNoticePopup.Instance.ShowTurnNoticePopup(callbackExecute);
            return true;
        }
        else if (isProceedingStory1)
        {
            WispiesHelpPopup.Instance.Show(callbackExecute);
            return true;
        }
        else
            return false;
    }
}
