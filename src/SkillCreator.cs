/*
 * Builds skills and skill effects from table data. Skill builders first get a UI card from the
 * stage's shared card list and return null if the data or the card is missing. They then
 * initialize the skill with the card, register it with SkillManager, and initialize the card with
 * the finished skill last. Effect builders pick a concrete class from the data's effect type,
 * initialize it, and return it cast to T, so a mismatched T or an unlisted type gives null.
 */
using UnityEngine;

public static class SkillCreator
{
    public static MoveSkill CreateInnMoveSkill(MoveSkillData baseData)
    {
        if (baseData == null)
        {
            return null;
        }

        // The card is created before the skill because MoveSkill.Init takes it.
        UIMoveSkillCard cardObj = StageView.Instance.skillCardListForMoveAndBattle.CreateSkillCardObj();
        if (cardObj == null)
        {
            return null;
        }

        MoveSkill newMoveSkill = new MoveSkill();
        newMoveSkill.Init(baseData, cardObj);
        SkillManager.Instance.AddMoveSkill(newMoveSkill);

        // 카드 갱신
        cardObj.Init(newMoveSkill);
        return newMoveSkill;
    }
    public static MoveSkill CreateLeaderMoveSkill(MoveSkillData baseData)
    {
        if (baseData == null)
        {
            return null;
        }

        UISkillCardList refCardList = StageView.Instance.skillCardListForMoveAndBattle;
        UIMoveSkillCard cardObj;
        // Only leader-generated data with a positive groupID gets the regular card. Everything
        // else uses CreateSaraSkillCardObj, including leader data whose groupID is 0.
        if ((baseData.groupID > 0) && (baseData.generatorType == SkillGeneratorType.Leader))
            cardObj = refCardList.CreateSkillCardObj();
        else
            cardObj = refCardList.CreateSaraSkillCardObj();

        if (cardObj == null)
        {
            return null;
        }

        MoveSkill newMoveSkill = new MoveSkill();
        newMoveSkill.Init(baseData, cardObj);
        SkillManager.Instance.AddMoveSkill(newMoveSkill);

        // 카드 갱신
        cardObj.Init(newMoveSkill);
        return newMoveSkill;
    }
    public static BattleSkill CreateInnBattleSkill(BattleSkillData baseData)
    {
        if (baseData == null)
        {
            return null;
        }

        // Follows the same steps as CreateInnMoveSkill, with a battle card.
        UIBattleSkillCard cardObj = StageView.Instance.skillCardListForMoveAndBattle.CreateBattleSkillCardObj();
        if (cardObj == null)
        {
            return null;
        }

        BattleSkill newBattleSkill = new BattleSkill();
        newBattleSkill.Init(baseData, cardObj);
        SkillManager.Instance.AddBattleSkill(newBattleSkill);

        // 카드 갱신
        cardObj.Init(newBattleSkill);
        return newBattleSkill;
    }
    public static BattleSkill CreateLeaderBattleSkill(BattleSkillData baseData)
    {
        if (baseData == null)
        {
            return null;
        }

        // Same steps as CreateInnBattleSkill; data of any generator type is accepted.
        UIBattleSkillCard cardObj = StageView.Instance.skillCardListForMoveAndBattle.CreateBattleSkillCardObj();
        if (cardObj == null)
        {
            return null;
        }

        BattleSkill newBattleSkill = new BattleSkill();
        newBattleSkill.Init(baseData, cardObj);
        SkillManager.Instance.AddBattleSkill(newBattleSkill);

        // 카드 갱신
        cardObj.Init(newBattleSkill);
        return newBattleSkill;
    }
    public static MoveSkill CreateHpnMoveSkill(MoveSkillData baseData)
    {
        if (baseData.generatorType != SkillGeneratorType.Happening)
        {
            return null;
        }
        if (StageView.Instance.skillComponentsForHappening == null)
        {
            return null;
        }

        Debug.Log("해프닝 스킬 만들어질 때 고민하기");
        return null;
    }

    public static T CreateMSEffectForInnByHpn<T>(MoveSkillEffectData baseData, HappeningEffect hpnEffect) where T : MoveSkillEffect
    {
        if ((baseData == null) || (hpnEffect == null))
        {
            return default(T);
        }

        GameObject moveSkillTileParent = InnManagerOnStage.Instance.gameObject;

        MoveSkillEffect_SupportInnStat newComponent = new MoveSkillEffect_SupportInnStat();
        Debug.Log("해프닝으로 인한 보조효과 적용해야 함");
        return newComponent as T;
    }

    public static MoveSkill CreateWeatherMoveSkill(MoveSkillData baseData)
    {
        // Weather skills get no card: Init receives null and no card setup follows. Only
        // Weather-generated data is accepted.
        if (baseData == null || baseData.generatorType != SkillGeneratorType.Weather)
        {
            return null;
        }
        MoveSkill newMoveSkill = new MoveSkill();
        newMoveSkill.Init(baseData, null);
        SkillManager.Instance.AddMoveSkill(newMoveSkill);
        return newMoveSkill;
    }

    public static T CreateMSEffect<T>(MoveSkillEffectData baseData, MoveSkill parentMoveSkill) where T : MoveSkillEffect
    {
        if ((baseData == null) || (parentMoveSkill == null))
        {
            return default(T);
        }

        MoveSkillEffect newComponent;
        // INC_DOUBT and DEC_DOUBT share MoveSkillEffect_Doubt. Any type not listed returns null
        // before Init.
        switch (baseData.effectType)
        {
            case MSkillEffectType.WARP_LOBBY:
                newComponent = new MoveSkillEffect_WarpToLobby();
                break;

            case MSkillEffectType.SUP_UNIT:
                newComponent = new MoveSkillEffect_SupportUnitStat();
                break;
            case MSkillEffectType.SUP_TILE:
                newComponent = new MoveSkillEffect_SupportTileStat();
                break;

            case MSkillEffectType.PAY_GOLD:
                newComponent = new MoveSkillEffect_PayGold();
                break;
            case MSkillEffectType.ROBBERY:
                newComponent = new MoveSkillEffect_Robbery();
                break;
            case MSkillEffectType.DEL_SKILL:
                newComponent = new MoveSkillEffect_Death();
                break;
            case MSkillEffectType.INC_DOUBT:
            case MSkillEffectType.DEC_DOUBT:
                newComponent = new MoveSkillEffect_Doubt();
                break;
            case MSkillEffectType.INC_FAME:
                newComponent = new MoveSkillEffect_IncFame();
                break;
            case MSkillEffectType.LUCKYDRAW:
                newComponent = new MoveSkillEffect_LuckyDraw();
                break;
            case MSkillEffectType.PROMOTE:
                newComponent = new MoveSkillEffect_Promote();
                break;
            case MSkillEffectType.BUSKER:
                newComponent = new MoveSkillEffect_Busker();
                break;
            case MSkillEffectType.LEAFLET_CHAP:
                newComponent = new MoveSkillEffect_Leaflet();
                break;
            default:
                return default(T);
        }

        newComponent.Init(baseData, parentMoveSkill);
        // The as cast gives null when T does not match the built class. Example:
        // CreateMSEffect<MoveSkillEffect_WarpToLobby> on SUP_UNIT data builds a
        // MoveSkillEffect_SupportUnitStat and returns null.
        return newComponent as T;
    }

    public static T CreateMSEffectWhenCharacterSpawn<T>(MoveSkillEffectData baseData, GameObject parentObj) where T : MoveSkillEffect
    {
        if ((baseData == null) || parentObj == null)
        {
            return default;
        }

        MoveSkillEffect newComponent;
        // At spawn, only SUP_UNIT data gives an effect, and it is initialized with no parent
        // skill. parentObj must be non-null for anything to be built.
        if (baseData.effectType == MSkillEffectType.SUP_UNIT)
        {
            newComponent = new MoveSkillEffect_SupportUnitStat();
        }
        else
        {
            return default(T);
        }

        newComponent.Init(baseData, null);
        return newComponent as T;
    }

    public static T CreateBSEffect<T>(BattleSkillEffectData baseData, BattleSkill parentBattleSkill) where T : BattleSkillEffect
    {
        if ((baseData == null) || (parentBattleSkill == null))
        {
            return default(T);
        }

        BattleSkillEffect newComponent;
        // SUP_UNIT_BATTLE and SUP_UNIT_BODY map to different classes. Other types return null.
        switch (baseData.effectType)
        {
            case BSkillEffectType.TAKEPART:
                newComponent = new BattleSkillEffect_TakePart();
                break;

            case BSkillEffectType.POLYMORPH:
                newComponent = new BattleSkillEffect_Polymorph();
                break;
            case BSkillEffectType.SUP_UNIT_BATTLE:
                newComponent = new BattleSkillEffect_SupportBTUnitStat();
                break;
            case BSkillEffectType.SUP_UNIT_BODY:
                newComponent = new BattleSkillEffect_SupportUnitStat();
                break;
            default:
                return default(T);
        }

        newComponent.Init(baseData, parentBattleSkill);
        return newComponent as T;
    }
}
