/*
 * Runs the battle phase. Enter plays a spawned battle start effect, and the effect's completion
 * runs OnEnter, which opens the battle window, hides the left and next-spawn info and sets the
 * cursor. IsRequireUserReady stays true, so Enter never calls ExecuteAction itself; when it is
 * called, OnExecute switches the battle skill cards off. The phase ends only once SetBattleIsEnd
 * has set the flag that CheckEndPhase reports, and OnQuit then restores the left info and the
 * cursor.
 */
using System;
using UnityEngine;


public class Phase_Battle : Phase
{
    /// <summary>
    /// Cleared in OnEnter and set only by SetBattleIsEnd; CheckEndPhase returns it as is.
    /// </summary>
    bool _isBattleEnd = false;
    private bool _isRequireUserReady = true;

    public override PhaseType Type => PhaseType.Battle;

    public override bool IsRequireUserReady => _isRequireUserReady;

    /// <summary>
    /// 배틀 페이즈로 진입한다.
    /// </summary>
    protected override void OnEnter()
    {
        _isBattleEnd = false;

        // First callback given to BattleWindow.Open; it enables the battle skill cards, sets the
        // battle execute button state and hides the support effect icons.
        Action callbackFbBg = () => 
        {
            SkillManager.Instance.EnableBattleSkillCards(true);
            StageView.Instance.executeActionButton.SetState(UIExecuteBtnState.BATTLE_NORMAL);
            StageView.Instance.skillCardListForMoveAndBattle.ResizeSkillsByPhase(PhaseType.Battle);
            StageView.Instance.UIInnSupEffectIconList.Hide();
        };

        // Second callback for the window; it brings back the next-spawn info and support effect
        // icons that OnEnter and the first callback hide.
        Action callbackEnd = () =>
        {
            StageView.Instance.NextSpawnInfo.ShowNextSpawnInfos();
            StageView.Instance.UIInnSupEffectIconList.Show();
        };

        BattleWindow.Instance.Open(callbackFbBg, callbackEnd);

        if (StageView.Instance.IsFreeMode) InnManagerOnStage.Instance.IncreaseBattleCount_FM(1);

        MouseControl.SetCursor(MouseCursorType.FinishLoading);

        StageView.Instance.ShowLeftInfos(false);
        StageView.Instance.NextSpawnInfo.HideNextSpawnInfos();

        PlayInnEventsOnEnter();
    }

    /// <summary>
    /// 배틀 페이즈를 종료한다.
    /// </summary>
    protected override void OnQuit()
    {
        StageView.Instance.ShowLeftInfos(true);
        MouseControl.SetCursor(MouseCursorType.Loading);
    }

    /// <summary>
    /// 스킬 사용 전, BattleReady 상태로 돌아오기 위해 Execute를 호출한다.
    /// 여기서 Exit 처리를 할 수 있다.
    /// </summary>
    protected override void OnExecute()
    {
        SkillManager.Instance.EnableBattleSkillCards(false);
    }


    /// <summary>
    /// 배틀 페이즈 종료조건 체크 여부를 확인한다.
    /// </summary>
    public override bool CheckEndPhase()
    {
        if (_isBattleEnd) { return true; }
        else { return false; }
    }

    public void SetBattleIsEnd()
    {
        _isBattleEnd = true;
    }

    /// <summary>
    /// 배틀 페이즈를 시작할 때 배경과 UI를 보여준다.
    /// </summary>
    public override void PlayStartPhaseEffect(Action callback)
    {
        var startEffect = UILoader.SpawnByPath("Prefabs/Effects/BattleStartEffect");

        if (startEffect == null)
        {
            Enter();
            if (callback != null) callback();
            return;
        }

        startEffect.transform.position = Vector3.zero;
        startEffect.transform.localScale = Vector3.one;
        var battleEffect = startEffect.GetComponent<BattleStartEffect>();
        battleEffect.Play(callback);
    }

    protected override bool PlayInnEventsOnEnter() { return false; }
    private bool PlayInnEventsOnExcute() { return true; }
}
