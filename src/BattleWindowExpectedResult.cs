/*
 * Shows the predicted outcome of a battle skill for one camp. The skill group and camp choose
 * which BattleManager queries feed the death range, win rate and grade, and which meters and
 * tables are visible. Doubt, gold tip and token counts are then filled in, animated when the panel
 * is active and written directly otherwise. Init zeroes the labels and hides the panel.
 */
using UnityEngine;

public class BattleWindowExpectedResult : MonoBehaviour
{
    [SerializeField] UITable _table;
    [SerializeField] UITable _tableGoldToken;
    [SerializeField] UISprite _imgDoubt;
    [SerializeField] UISprite _imgDeath;
    [SerializeField] UISprite _imgThisSuspicionMeter;
    [SerializeField] UISprite _imgOppositeSuspicionMeter;
    [SerializeField] UILabel _labelGameOver;
    [SerializeField] UILabel _labelDoubt;
    [SerializeField] UILabel _labelDeath;
    [SerializeField] UILabel _labelGoldTip;
    [SerializeField] UILabel _labelToken;
    [SerializeField] UILabel _winRate;

    #region public methods
    public void Init()
    {
        _labelDoubt.text = "0";
        _labelGoldTip.text = "0";
        _labelToken.text = "0";
        _winRate.text = "0";
        Hide();
    }

    /// <summary>
    /// Shows the panel before anything else, so every branch below works on an active object.
    /// </summary>
    public void SetExpectedResult(CampType camp, int skillGroupID)
    {
        Show();
        _imgDoubt.gameObject.SetActive(true);
        // The (int) casts below drop any fractional part of the win probability.
        int winRate = 0;
        (int, int) deathCount;
        // Win grade; stays 0 in the ENV/default branch, which has no grade query.
        int siType = 0;

        // 계산에 필요한 숫자값 얻기
        switch (skillGroupID)
        {
            // 미트기 계산
            case (int)BattleSkillCategory.GUARD:
                if (camp == CampType.SEASIDE)
                    deathCount = BattleManager.Instance.GetDeadCount_GuardAtSea(camp);
                else
                    deathCount = BattleManager.Instance.GetDeadCount_GuardAtMou(camp);
                winRate = camp == CampType.SEASIDE ? (int)BattleManager.Instance.GetWinProb_GuardAtSea(camp) : (int)BattleManager.Instance.GetWinProb_GuardAtMou(camp);
                siType = camp == CampType.SEASIDE ? (int)BattleManager.Instance.GetWinGrade_GuardAtSea(camp) : (int)BattleManager.Instance.GetWinGrade_GuardAtMou(camp);
                if (camp == CampType.SEASIDE)
                    _ = BattleManager.Instance.IsDraw_GuardAtSea; // 미트기에선 사실상 필요 없음
                else
                    _ = BattleManager.Instance.IsDraw_GuardAtMou; // 미트기에선 사실상 필요 없음

                // GUARD and ENGAGE share one layout: the game-over label unless the grade is
                // MUSTWIN, the opposite camp's suspicion meter, and the gold/token table.
                _labelGameOver.gameObject.SetActive(siType != (int)WinRateGrade.MUSTWIN);
                _imgThisSuspicionMeter.gameObject.SetActive(false);
                _imgOppositeSuspicionMeter.gameObject.SetActive(true);
                _tableGoldToken.gameObject.SetActive(true);
                _tableGoldToken.Reposition();
                break;
            // 교전기 계산
            case (int)BattleSkillCategory.ENGAGE:
                if (camp == CampType.SEASIDE)
                    deathCount = BattleManager.Instance.GetDeadCount_EngageAtSea(camp);
                else
                    deathCount = BattleManager.Instance.GetDeadCount_EngageAtMou(camp);
                winRate = camp == CampType.SEASIDE ? (int)BattleManager.Instance.GetWinProb_EngageAtSea(camp) : (int)BattleManager.Instance.GetWinProb_EngageAtMou(camp);
                siType = camp == CampType.SEASIDE ? (int)BattleManager.Instance.GetWinGrade_EngageAtSea(camp) : (int)BattleManager.Instance.GetWinGrade_EngageAtMou(camp);

                if (camp == CampType.SEASIDE)
                    _ = BattleManager.Instance.IsDraw_EngageAtSea; // 교전기에선 사실상 필요 없음
                else
                    _ = BattleManager.Instance.IsDraw_EngageAtMou; // 교전기에선 사실상 필요 없음

                _labelGameOver.gameObject.SetActive(siType != (int)WinRateGrade.MUSTWIN);
                _imgThisSuspicionMeter.gameObject.SetActive(false);
                _imgOppositeSuspicionMeter.gameObject.SetActive(true);
                _tableGoldToken.gameObject.SetActive(true);
                _tableGoldToken.Reposition();
                break;
            // 소탕기 계산
            case (int)BattleSkillCategory.CLEAN:
                deathCount = BattleManager.Instance.GetDeadCount_Clean(camp);
                winRate = camp == CampType.SEASIDE ? (int)BattleManager.Instance.GetWinProb_Clean(camp) : (int)BattleManager.Instance.GetWinProb_Clean(camp);
                siType = camp == CampType.SEASIDE ? (int)BattleManager.Instance.GetWinGrade_Clean(camp) : (int)BattleManager.Instance.GetWinGrade_Clean(camp);

                _ = BattleManager.Instance.IsDraw_Clean; // 소탕기에선 사실상 필요 없음

                // CLEAN hides the doubt image, both suspicion meters, the game-over label and the
                // gold/token table, leaving deaths and win rate.
                _imgDoubt.gameObject.SetActive(false);
                _labelGameOver.gameObject.SetActive(false);
                _imgThisSuspicionMeter.gameObject.SetActive(false);
                _imgOppositeSuspicionMeter.gameObject.SetActive(false);
                _tableGoldToken.gameObject.SetActive(false);
                break;
            case (int)BattleSkillCategory.ENV:
            default:
                deathCount = BattleManager.Instance.GetDeadCount_Normal(camp);
                winRate = (int)BattleManager.Instance.GetWinProb_Normal(camp);
                _ = BattleManager.Instance.IsDraw_Normal; // 잠입탐색기에선 사실상 필요 없음

                // ENV and any unknown group show only this camp's suspicion meter.
                _labelGameOver.gameObject.SetActive(false);
                _imgThisSuspicionMeter.gameObject.SetActive(true);
                _imgOppositeSuspicionMeter.gameObject.SetActive(false);
                _tableGoldToken.gameObject.SetActive(false);
                break;
        }

        // These three values are fetched for every skill group, even when the gold/token table is
        // hidden.
        int doubt = BattleManager.Instance.GetDoubtVar(camp, true);
        int goldTipVal = BattleManager.Instance.GetGoldTipForSup(camp);
        int tokenVal = BattleManager.Instance.GetTokenCount(camp);

        // 실수로 드래그 아드레그 해얼 떄 버그 해결
        if (gameObject.activeSelf)
        {
            StartCoroutine(TextEffect.StartChangeValue(_labelDoubt, 0.15f, doubt, true));
            StartCoroutine(TextEffect.StartChangeValue(_winRate, 0.15f, winRate));
            // Gold tip and token counts animate only while their table is visible; the
            // direct-write branch below sets them regardless.
            if (_tableGoldToken.gameObject.activeSelf)
            {
                StartCoroutine(TextEffect.StartChangeValue(_labelGoldTip, 0.15f, goldTipVal, true));
                StartCoroutine(TextEffect.StartChangeValue(_labelToken, 0.15f, tokenVal, true));
            }
        }
        else
        {
            _labelDoubt.text = TextEffect.AddPlusSign(doubt);
            _labelGoldTip.text = TextEffect.AddPlusSign(goldTipVal);
            _labelToken.text = TextEffect.AddPlusSign(tokenVal);
            // Win rate is shown without a plus sign, unlike the other three values.
            _winRate.text = $"{winRate}";
        }

        // 의심도 표기에 색상
        if (doubt > 0)
        {
            _labelDoubt.color = UIColor.LightRed;
        }
        else if (doubt == 0)
        {
            _labelDoubt.color = UIColor.LightBrown;
        }
        else
        {
            _labelDoubt.color = UIColor.LightBlue;
        }

        // 사망자 수 표기
        if (deathCount.Item1 != deathCount.Item2)
            _labelDeath.text = $"{deathCount.Item1}~{deathCount.Item2}";
        else
            _labelDeath.text = $"{deathCount.Item1}";
        // Repositioned after the text changes so the table lays out with the new label widths.
        _table.Reposition();

        if (_tableGoldToken.gameObject.activeSelf)
        {
            _tableGoldToken.Reposition();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #endregion // public methods
}
