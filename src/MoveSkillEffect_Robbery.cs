/*
 * During path finding, marks units on the skill tile row's close row with a support effect keyed
 * by the parent skill and tile. Path revert or recalculation removes those marks. On the start
 * tile, the effect pays gold for every robbery-marked unit in that row, scaled by grade. The genID
 * from MakeGenID_MSE is what links marking to removal, and the reservation hooks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveSkillEffect_Robbery : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
    }

    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
    }

    // 경로 탐색 루틴으로 인한 캐릭터 등락 감지는 따로 없다.
    // 경로탐색 디버프 루틴 호출된 횟수만큼 호출된다.
    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        if(targetUnit == null)
        {
            return;
        }
        // Units outside the close row, or in another camp, are left unmarked.
        if (targetRow.CloseTileRow != targetUnit.TilePosition.row || targetRow.Camp != targetUnit.Camp)
        {
            return;
        }

        Debug.Log($"습격마킹 - {targetUnit.CharName}");
        SupportEffectData effData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (effData == null)
        {
            return;
        }

        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);
        // The duration follows CalculateDuration, and _strSupComments is passed along with the
        // mark.
        int supDuration = CalculateDuration();

        targetUnit.ActionController.AttachSupEffect(effData, genID, supDuration,
                                        _supParam, _strSupComments);
    }

    // 경로 계산 중에(사전 배치 행-좌표 재계산 시) 연관 유닛들의 이펙트 제거.
    public override void DetachWhileRevertPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        if (targetUnit == null)
        {
            return;
        }
        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);

        targetUnit.ActionController.RemoveSupEffect(genID);
    }

    public override void DetachWhenCalculatePathAboutAllUnit(SkillTile targetRow)
    {
        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);

        // Collects every character that holds a support effect with this genID. This clears marks
        // from earlier passes whatever row the unit is in now.
        List<CharacterInStage> markedUnits = CharacterManager.Instance.Characters.FindAll(x => x.ActionController.SupFXsOnUnit.Exists(y => y.GenID == genID));
        if (markedUnits == null)
        {
            return;
        }

        foreach (CharacterInStage each in markedUnits)
        {
            DetachWhileRevertPathAtUnit(targetRow, each);
        }
    }

    public override void OccurOnStartTileForOnlyStartType(SkillTile targetRow)
    {
        List<CharacterInStage> targetUnit = CharacterManager.Instance.CharactersInRow(targetRow.Camp, targetRow.CloseTileRow);
        int goldGain = _effParam;
        foreach (CharacterInStage unit in targetUnit)
        {
            Debug.Log($"습격 시도 - OccurOnStartTile - {unit.CharName}");
            // Any U_ROBBERIED mark qualifies, not only the ones this effect placed, and
            // _occurTileType is not checked here.
            bool robberyMarking = unit.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_ROBBERIED);

            if (robberyMarking == true)
            {
                float deltaByGrade = 1.0f;
                switch (unit.Grade)
                {
                    case CharacterGrade.NORMAL:
                        deltaByGrade = 0.7f;
                        break;

                    case CharacterGrade.RARE:
                        deltaByGrade = 1.0f;
                        break;

                    case CharacterGrade.UNIQUE:
                    case CharacterGrade.STORY:
                        deltaByGrade = 1.5f;
                        break;
                }

                // Gold is _effParam times the grade factor, truncated. With 10, NORMAL gives 7,
                // RARE 10, and UNIQUE or STORY 15; any other grade keeps the factor 1.0.
                int calcGainGold = (int)(goldGain * deltaByGrade);

                unit.AnimationController.ShowGoldAcquireEffect(true);
                InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(calcGainGold, targetRow.Camp, true);
            }
        }
    }

}
