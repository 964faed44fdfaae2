/*
 * Plays the animated battle sequence in the battle window. StartShowingBattle has BattleManager
 * compute the battle, zooms the background, brings in the NPCs tied to the reserved skill, then
 * starts either the clean-up or the dust Spine animation and spreads the drawn token steps across
 * its length. DrawTokenSequence applies each step to the forest and seaside UI tokens.
 * EndShowingBattle then counts the surviving non-NPC winners, plays "disappear" and, when that
 * finishes, ends the battle on every enabled character. _drawedTokenSequence and _curActiveSkel
 * are set by StartShowingBattle and read by the later steps, so it must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleWindowActionController : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation battleDust;   // 끼어들기, 싸움기, 잠입탐색기, 소탕기
    public Spine.Unity.SkeletonAnimation battleCleanUp;   // 소탕기
    public UIEffect battleBG;

    private float _battleScoreDelay = 0.4f;
    private float _appearDuration;
    private int _numOfSurvivor;
    /// <summary>
    /// Resting local position of the background, captured in Awake and written back in OnDisable so
    /// any offset left on it is undone.
    /// </summary>
    private Vector3 originWindowPosition;
    List<DrawedTokensInfo> _drawedTokenSequence;

    /// <summary>
    /// Whichever skeleton is playing the battle animation; EndShowingBattle plays "disappear" on it
    /// and then hides it.
    /// </summary>
    Spine.Unity.SkeletonAnimation _curActiveSkel;


    #region Unity Functions

    private void Awake()
    {
        originWindowPosition = battleBG.transform.localPosition;
    }

    #endregion // Unity Functions

    #region public methods
    /// <summary>
    /// Hides both battle skeletons and resets the background zoom to the initial 1.0 → 1.1 tween.
    /// </summary>
    public void Init()
    {
        battleDust.gameObject.SetActive(false);
        battleCleanUp.gameObject.SetActive(false);
        TweenBattleCamera(0);
    }

    public void OnDisable()
    {
        battleBG.transform.localPosition = originWindowPosition;
    }

    /// <summary>
    /// 싸움 시작
    /// </summary>
    public IEnumerator StartShowingBattle()
    {
        _drawedTokenSequence = BattleManager.Instance.StartBattle();        // 계산 시작

        yield return new WaitForSeconds(0.1f);
        TweenBattleCamera(1);

        // True when any battle skill in the CLEAN group is in use; it suppresses the NPC entrance
        // and selects the clean-up animation instead of the dust one.
        bool isEffectedByCleanUp = SkillManager.Instance.BattleSkills.Exists(x => x.GroupID == (int)BattleSkillCategory.CLEAN && x.State == SkillState.ON_USING);

        // 2. NPC 등장 시키기
        if (BattleManager.Instance.ReservedSkill != null && !isEffectedByCleanUp)
        {
            var battleChars = BattleManager.Instance.AllBTCharacters;
            var npcList = new List<CharacterForBattle>();

            var battleNpcChars = battleChars.FindAll(x => x.IsNPC);
            foreach (var c in battleNpcChars)
            {
                if (c.RefSkillUNameForNPC != BattleManager.Instance.ReservedSkill.UName)
                    continue;
                npcList.Add(c);
            }

            _appearDuration = 1.0f;
            // Spacing between NPC appearances: with 3 NPCs it is 1.0 / (3*2 + 0.2) ≈ 0.161 s, so
            // all three enter in about 0.48 s, roughly half of _appearDuration.
            float appearDelayTime = _appearDuration / (npcList.Count * 2 + 0.2f);
            for (int i = 0; i < npcList.Count; i++)
            {
                npcList[i].Appear();
                yield return new WaitForSeconds(appearDelayTime);
            }
        }

        float showBattleMotionDuration = 0;
        if (isEffectedByCleanUp)
        {
            battleCleanUp.gameObject.SetActive(true);

            // The clean-up animation plays once, so its own length is the whole motion; Update(0)
            // applies the first frame immediately.
            battleCleanUp.state.SetAnimation(0, "battle", false);
            battleCleanUp.Update(0);
            showBattleMotionDuration = battleCleanUp.skeleton.Data.FindAnimation("battle").Duration;

            _curActiveSkel = battleCleanUp;
        }
        else
        {
            battleDust.gameObject.SetActive(true);

            // The dust animation loops, so two loops (duration * 2) are counted as the motion
            // length.
            battleDust.state.SetAnimation(0, "battle", true);
            battleDust.Update(0);
            showBattleMotionDuration = battleDust.skeleton.Data.FindAnimation("battle").Duration * 2;

            _curActiveSkel = battleDust;
        }
        
        // The 0.35 s subtracted matches the 0.25 s opening wait plus the 0.1 s closing wait in
        // DrawTokenSequence, so the steps end with the motion: 2.0 s and 5 steps give (2.0 - 0.35)
        // / 5 = 0.33 s per step.
        var tokenSeqInterval = (showBattleMotionDuration - 0.35f) / _drawedTokenSequence.Count;

        // Run as its own coroutine, so StartShowingBattle completes without waiting for the token
        // steps.
        StartCoroutine(DrawTokenSequence(tokenSeqInterval));
    }

    IEnumerator DrawTokenSequence(float delayTime)
    {
        battleBG.ShakeUI(8, 0.2f);
        yield return new WaitForSeconds(0.25f);

        // 초연기 끝나면
        for (int i = 0; i < _drawedTokenSequence.Count; i++)
        {
            bool isSomeoneDied = false;
            var tokenInForest = _drawedTokenSequence[i].inForestOnThisTime;
            var tokenInSeaside = _drawedTokenSequence[i].inSeasideOnThisTime;

            foreach (var drawingInfo in tokenInForest)
            {
                // Item1 is the battle ID and Item2 the effects to draw. Find takes the first token
                // with that ID that is not already drawing, and an entry with no free match is
                // skipped.
                var uiTokenInForest = BattleWindow.Instance.uiTokensInMountain.Find(x => x.RefBattleID == drawingInfo.Item1 && !x.IsInDrawing);
                if (uiTokenInForest != null)
                {
                    uiTokenInForest.DrawToken(drawingInfo.Item2);

                    // if someone died, call it
                    if (drawingInfo.Item2.Exists(x => x == BtCharThumbFXType.DEAD))
                        BattleWindow.Instance.UpdateUIBattleVarForSeq(drawingInfo.Item1);

                    // Set for any matched token, not only a death, so the heavy shake and attack
                    // sound fire on every step that drew at least one token.
                    isSomeoneDied = true;
                }
            }

            foreach (var drawingInfo in tokenInSeaside)
            {
                var uiTokenInSeaside = BattleWindow.Instance.uiTokensInSeaside.Find(x => x.RefBattleID == drawingInfo.Item1 && !x.IsInDrawing);
                if (uiTokenInSeaside != null)
                {
                    uiTokenInSeaside.DrawToken(drawingInfo.Item2);

                    // if someone died, call it
                    if (drawingInfo.Item2.Exists(x => x == BtCharThumbFXType.DEAD))
                        BattleWindow.Instance.UpdateUIBattleVarForSeq(drawingInfo.Item1);

                    isSomeoneDied = true;
                }
            }

            if (isSomeoneDied)
            {
                battleBG.ShakeUI(16, 0.25f);
                SoundManager.Instance.PlaySoundByName("sfx_battle_attack");
            }
            
            yield return new WaitForSeconds(delayTime);
        }

        yield return new WaitForSeconds(0.1f);

        EndShowingBattle();
    }

    void EndShowingBattle()
    {
        // 0. 승자 카운트만큼 Target 포인트 갱신
        var winnerCamp = BattleManager.Instance.WinnerCamp;
        var battleChars = BattleManager.Instance.AllBTCharacters;

        var survivors = new List<CharacterForBattle>();
        survivors = battleChars.FindAll(x => x.Camp == winnerCamp && x.IsEnabled && !x.BeDied);
        // Living winners minus the NPCs among them: 4 survivors including 1 NPC give 3.
        _numOfSurvivor = survivors.Count - (survivors.FindAll(x => x.IsNPC)?.Count ?? 0);

        // 3.2 새로 들어왔던 캐릭터들 다시 죽이기
        foreach (var c in battleChars)
            c.Moribund();

        // survivors was captured before Moribund ran. The callback runs only when "disappear"
        // completes; it checks quests, ends each enabled character's battle, hides the skeleton,
        // zooms to 1.25 and ends the battle sequence.
        _curActiveSkel.state.SetAnimation(0, "disappear", false).Complete += (entry) => 
        {
            // 3.3 수락퀘스트 달성체크
            QuestManager.Instance.Check_AfterBattle();

            // 4. UI 캐릭터들도 정돈하기
            var players = battleChars.FindAll(x => x.IsEnabled);
            foreach (var uiBTChar in players)
            {
                if (survivors != null && survivors.Exists(x => x == uiBTChar))
                {
                    uiBTChar.BattleEnd(true, _battleScoreDelay);
                    continue;
                }
                uiBTChar.BattleEnd(false, _battleScoreDelay);
            }
            
            _curActiveSkel.gameObject.SetActive(false);
            TweenBattleCamera(2);

            BattleWindow.Instance.EndBattleSeq(_battleScoreDelay);
        };
    }

    /// <summary>
    /// Restarts the background TweenScale toward the zoom for iType. Cases 1 and 2 start from the
    /// current scale, so the zoom has no jump. Any other iType replays the previous from/to values,
    /// and a background without a TweenScale is left alone.
    /// </summary>
    private void TweenBattleCamera(int iType)
    {
        var tween_backgroundSkeletone = BattleWindow.Instance.backgroundSkeletone.GetComponent<TweenScale>();

        if (tween_backgroundSkeletone == null)
            return;

        switch (iType)
        {
            case 0:     // 0. 초기 상태: 10퍼센트 확대한 상태
                tween_backgroundSkeletone.from = Vector3.one;
                tween_backgroundSkeletone.to = Vector3.one * 1.1f;
                break;
            case 1:     // 1. 끼어들기 연출 전: 미트기까지 확대
                tween_backgroundSkeletone.from = BattleWindow.Instance.backgroundSkeletone.transform.localScale;
                tween_backgroundSkeletone.to = Vector3.one * 1.35f;
                break;
            case 2:     // 2. 끼어들기 종료 후: 25퍼센트 확대한 상태
                tween_backgroundSkeletone.from = BattleWindow.Instance.backgroundSkeletone.transform.localScale;
                tween_backgroundSkeletone.to = Vector3.one* 1.25f;
                break;
        }

        tween_backgroundSkeletone.ResetToBeginning();
        tween_backgroundSkeletone.PlayForward();
    }
    #endregion // public methods
}
