/*
 * Builds Spine-based characters: stage characters and display-only copies for popup screens. Every
 * factory loads a prefab by resource name and returns null when that fails. Most factories then
 * apply a named skin, falling back to skin "01" when the skeleton lacks it, and add the matching
 * component. The stage paths also place the character on its tile, create its controllers,
 * re-attach reserved support effects and quest marks, spawn its HUD and arrival indicator, and
 * register it with CharacterManager. The popup paths only parent, layer and set up the copy.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System.Linq;

public static class CharacterCreator
{
    /// <summary>
    /// Rebuilds a stage character from a quick-load save. The skin name, support effects and quest
    /// marks come from saveInfo, not from the spawn data. All setup is done inline instead of
    /// through InitCharacterInfo.
    /// </summary>
    public static CharacterInStage CreateCharacterWhenQuickLoad(CharacterInitialInfo initInfo, SaveInfo_UnitStat saveInfo)
    {
        // 2. Create GameObject 리소스 잡을 때 리턴값 확인 (NULL)
        GameObject characterObj = CharacterResourceLoader.Instance.SpawnByResourceName(initInfo.spawnData.SpineName);
        if (characterObj == null) { return null; }

        // 3. Set SkinName
        // - SkinName은 따로 붙일 수 있는 무언가가 아니라 Spine 리소스 상에 속해있는 property 같은 개념으로 보여진다.
        if (string.IsNullOrEmpty(initInfo.spawnData.SkinNameForNormal) == false)
        {
            Skeleton skeleton = characterObj.GetComponent<SkeletonAnimation>().Skeleton;
            var skin = skeleton.Data.FindSkin(saveInfo.skinName);
            // FindSkin gives null when the skeleton data has no skin of that name, for example a
            // saved skin the prefab lacks. That case falls back to "01".
            if (skin != null)
            {
                characterObj.GetComponent<SkeletonAnimation>().Skeleton.SetSkin(saveInfo.skinName);
            }
            else
            {
                Debug.Log("No Skin Data of " + saveInfo.uName + ", SkinName : " + saveInfo.skinName);
                skeleton.SetSkin("01");
                // Writes the fallback back into the spawn data, so later readers such as ThumbName
                // use "01" instead of the missing skin.
                initInfo.spawnData.ForceToChangeSkinForNormal("01");
            }
        }
        
        // 4. Add Component & Init Action
        CharacterInStage character = characterObj.AddComponent<CharacterInStage>();
        // Init also takes the save info. The character then gets both its tile coordinate and the
        // tile's world position, plus the stored scale.
        character.Init(initInfo.spawnData, saveInfo);
        character.SetupTilePosition(initInfo.tile.tilePos);
        character.transform.position = initInfo.tile.transform.position;
        character.transform.localScale = initInfo.scale;

        // 5. Create Controller 네러티브 제외 
        character.CreateControllerExceptNarrative();

        // 6. Reserve 하고 있던 서포트 이펙트 다시 붙이기
        var buffSupFxs = saveInfo.supFxInfosOnMe;
        // The effects and quests below go through character.ActionController, so they come after
        // the controllers are created. An empty effect list attaches nothing.
        for (int i = 0; i < buffSupFxs.Count; ++i)
        {
            character.ActionController.AttachSupEffect(saveInfo.supFxInfosOnMe[i]);
        }

        // 7. Reserve 하고 있던 퀘스트 붙이기
        if (string.IsNullOrEmpty(saveInfo.markedQuestsUNameOnMe) == false)
        {
            // Saved quest names are one string joined with DIConstants.SeparatorChar and split
            // back into separate lookups here.
            var questUNames = saveInfo.markedQuestsUNameOnMe.Split(DIConstants.SeparatorChar);
            for (int i = 0; i < questUNames.Length; ++i)
            {
                Quest refQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == questUNames[i]);
                // A name with no match in QuestManager.AllQuestItems is logged and skipped, so one
                // stale name does not stop the rest.
                if (refQuest == null)
                {
                    Debug.Log($"Failed to Find Quest: {questUNames[i]}");
                    continue;
                }

                character.ActionController.AddMarkedQuest(refQuest);
            }
        }

        // 8. HUD & Indicator 생성 및 활성화
        CharacterHUDPool.Instance.Spawn().Activate(character);
        ArrivalIndicatorManager.Instance.Spawn(character);
        CharacterManager.Instance.AddCharacter(character);
        return character;
    }

    /// <summary>
    /// Creates a stage character for a fresh spawn from its spawn data. InitCharacterInfo then does
    /// all placement, controller, effect and quest setup before the character is registered with
    /// CharacterManager.
    /// </summary>
    public static CharacterInStage CreateCharacter(CharacterInitialInfo initInfo)
    {
        // 2. Create GameObject 리소스 잡을 때 리턴값 확인 (NULL)
        GameObject characterObj = CharacterResourceLoader.Instance.SpawnByResourceName(initInfo.spawnData.SpineName);
        if (characterObj == null) { return null; }

        // 3. Set SkinName
        // - SkinName은 따로 붙일 수 있는 무언가가 아니라 Spine 리소스 상에 속해있는 property 같은 개념으로 보여진다.
        if (string.IsNullOrEmpty(initInfo.spawnData.SkinNameForNormal) == false)
        {
            Skeleton skeleton = characterObj.GetComponent<SkeletonAnimation>().Skeleton;
            string skinName = initInfo.spawnData.SkinNameForNormal;
            // Same lookup as the quick-load path, but the name comes from the spawn data. A
            // missing skin switches the spawn data to "01".
            var skin = skeleton.Data.FindSkin(skinName);
            if (skin != null)
            {
                characterObj.GetComponent<SkeletonAnimation>().Skeleton.SetSkin(initInfo.spawnData.SkinNameForNormal);
            }
            else
            {
                Debug.Log($"{"No Skin Data of "}{ initInfo.spawnData.UName}{", SkinName : "}{ skinName}");
                skeleton.SetSkin("01");
                initInfo.spawnData.ForceToChangeSkinForNormal("01");
            }
        }

        // 4. Add Component & Init Action
        CharacterInStage character = characterObj.AddComponent<CharacterInStage>();
        InitCharacterInfo(character, initInfo);

        CharacterManager.Instance.AddCharacter(character);
        return character;
    }

    /// <summary>
    /// Shared setup for a freshly spawned character. The transform and controllers are set before
    /// anything is attached through ActionController. The visit-quest check runs after reserved
    /// effects and quest marks are attached.
    /// </summary>
    private static void InitCharacterInfo(CharacterInStage character, CharacterInitialInfo initInfo)
    {
        if (initInfo.spawnData == null) { return; }

        // 최초 설정 및 컨트롤러 연결
        character.Init(initInfo.spawnData);

        // 캐릭터 Transform
        character.SetupTilePosition(initInfo.tile.tilePos);
        character.transform.position = initInfo.tile.transform.position;
        character.transform.localScale = initInfo.scale;

        // 네러티브 컨트롤러 제외 컨트롤러 생성
        character.CreateControllerExceptNarrative();

        // 1. Reserve 하고 있던 서포트 이펙트 다시 붙이기
        foreach (var refBaseData in initInfo.spawnData.BeAddMSEbaseDataList)
        {
            // Null entries and effect types other than SUP_UNIT are skipped. The list is exposed
            // publicly, so entries can arrive without passing ReserveMSEDataWhenSpawn's checks.
            if (refBaseData == null) { continue; }
            if (refBaseData.effectType != MSkillEffectType.SUP_UNIT) { continue; }

            // Each reserved effect is created on the character's GameObject as
            // MoveSkillEffect_SupportUnitStat and attached under the effect data's uName.
            SkillCreator
                .CreateMSEffectWhenCharacterSpawn<MoveSkillEffect_SupportUnitStat>(refBaseData, character.gameObject)
                .AttachWhenCharSpawn(character, refBaseData.uName);
        }

        // 2. Reserve 하고 있던 퀘스트 붙이기
        foreach (var questUName in initInfo.spawnData.BeAddQuestNames)
        {
            Quest refQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == questUName);
            if (refQuest == null)
            {
                Debug.Log($"Failed to find quest-{questUName} on {initInfo.spawnData.SpawnID}");
                continue;
            }

            character.ActionController.AddMarkedQuest(refQuest);
        }

        // 3. Reserve 방문 Verif 캐릭터, 현재 활성화중인 Q중 이 캐릭터로 달성할 수 있는 애들 체크하기
        QConditionType[] vrQTypes = new QConditionType[]{ 
            QConditionType.VISIT_MSE };
        // Walks the currently drawn quests. Only VISIT_MSE is in vrQTypes, and quests whose state
        // is DONE_VISIT or later in the enum are skipped.
        foreach (var refQuest in QuestManager.Instance.DrawedQuestItems)
        {
            if (!vrQTypes.Contains(refQuest.ConditionType)) { continue; }
            if (refQuest.State >= QuestState.DONE_VISIT) { continue; }

            bool completeCharge = false;
            switch (refQuest.ConditionType)
            {
                case QConditionType.VISIT_MSE:
                    // The quest is marked on this character when any support effect on the unit
                    // has a name its condition treats as related.
                    completeCharge = (character.ActionController.SupFXsOnUnit.Exists(
                        x => ((QCondition_VisitMSE)refQuest.CheckAction).IsRelatedSupFxName(x.UName)
                    ));
                    break;
                case QConditionType.CHKIN_SUITE:
                    completeCharge = (character.WantSuite);
                    break;
                default: break;
            }
            if (!completeCharge) { continue; }

            character.ActionController.AddMarkedQuest(refQuest);
        }

        // 목표 설정을 스폰 시점에 구해진 파라미터 값을 잡아놓은 것을 씀
        character.InitFacilIdToWantFromSpawnData();

        // 이동 경로 초기 받아놓기
        if (!initInfo.spawnData.NotCalculSpawnPath)
        {
            // Skipped when the spawn data was flagged by SetToDoNotCalcuateSpawnPath or restored
            // with that flag by InitForContinue.
            character.ActionController.CalculatePathWhenSpawn();
        }

        // HUD & Indicator 생성 및 활성화
        CharacterHUDPool.Instance.Spawn().Activate(character);
        ArrivalIndicatorManager.Instance.Spawn(character);
    }

    /// <summary>
    /// Makes a popup battle copy of a stage character, with the same resource and skin. The skin
    /// fallback touches only the copy's skeleton and is not written to any spawn data.
    /// </summary>
    public static CharacterForBattle CreateUIBattleCharacter(CharacterInStage character, Transform parent)
    {
        // 2. Create GameObject 리소스 잡을 때 리턴값 확인 (NULL)
        GameObject characterObj = CharacterResourceLoader.Instance.SpawnByResourceNameForPopup(character.ResourceName);
        if (characterObj == null) 
        {
            Debug.LogWarning("Warning - Failed To Load By Resource Name"); 
            return null; 
        }

        // 3. Set SkinName
        if (string.IsNullOrEmpty(character.SkinName) == false)
        {
            Skeleton skeleton = characterObj.GetComponent<SkeletonAnimation>().Skeleton;
            var skin = skeleton.Data.FindSkin(character.SkinName);
            if (skin != null)
            {
                skeleton.SetSkin(character.SkinName);
            }
            else
            {
                Debug.Log("No Skin Data of " + character.UName + ", SkinName : " + character.SkinName);
                skeleton.SetSkin("01");
            }
        }

        // 4. Add Component & Init Action
        CharacterForBattle character4UIBattle = characterObj.AddComponent<CharacterForBattle>();
        character4UIBattle.transform.SetParent(parent);
        // Side depends on camp: a SEASIDE character sits at local x 150 and any other camp at
        // -150.
        character4UIBattle.transform.localPosition = new Vector3((character.Camp == CampType.SEASIDE) ? 150f : -150f, 0, 0);
        character4UIBattle.transform.localScale = new Vector3(25, 25, 1);
        character4UIBattle.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        character4UIBattle.gameObject.layer = LayerMask.NameToLayer("UI");

        // 모션 중간 계정 문제로 이렇게 처리.
        characterObj.GetComponent<SkeletonAnimation>().Update(0);

        character4UIBattle.Init(character);
        return character4UIBattle;
    }

    /// <summary>
    /// Builds a battle copy straight from table data. No skin step runs, so the prefab's own skin
    /// stays. The copy sits at fixed local x 30 with its layer unchanged, and numForID (default 0)
    /// is passed to Init.
    /// </summary>
    public static CharacterForBattle CreateUIBattleCharacter(CharacterData baseData, Transform parent, int numForID = 0)
    {
        // 2. Create GameObject 리소스 잡을 때 리턴값 확인 (NULL)
        GameObject characterObj = CharacterResourceLoader.Instance.SpawnByResourceNameForPopup(baseData.spineName);
        if (characterObj == null)
        {
            Debug.LogWarning("Warning - Failed To Load By Resource Name");
            return null;
        }

        // 4. Add Component & Init Action
        CharacterForBattle character4UIBattle = characterObj.AddComponent<CharacterForBattle>();
        character4UIBattle.transform.SetParent(parent);
        character4UIBattle.transform.localPosition = new Vector3(30, 0, 0);
        character4UIBattle.transform.localScale = new Vector3(25, 25, 1);
        character4UIBattle.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        character4UIBattle.Init(baseData, numForID);
        return character4UIBattle;
    }

    /// <summary>
    /// Checkout copy: same load and skin handling, placed on the "PopupUI" layer, with position and
    /// scale left as spawned. nIndex goes to Init along with the character.
    /// </summary>
    public static CharacterForCheckout CreateUICheckoutCharacter(CharacterInStage character, int nIndex, Transform parent)
    {
        // 2. Create GameObject 리소스 잡을 때 리턴값 확인 (NULL)
        GameObject characterObj = CharacterResourceLoader.Instance.SpawnByResourceNameForPopup(character.ResourceName);
        if (characterObj == null)
        {
            Debug.LogWarning("Warning - Failed To Load By Resource Name");
            return null;
        }

        // 3. Set SkinName
        if (string.IsNullOrEmpty(character.SkinName) == false)
        {
            Skeleton skeleton = characterObj.GetComponent<SkeletonAnimation>().Skeleton;
            var skin = skeleton.Data.FindSkin(character.SkinName);
            if (skin != null)
            {
                skeleton.SetSkin(character.SkinName);
            }
            else
            {
                Debug.Log("No Skin Data of " + character.UName + ", SkinName : " + character.SkinName);
                skeleton.SetSkin("01");
            }
        }

        // 4. Add Component & Init Action
        CharacterForCheckout character4UICheckout = characterObj.AddComponent<CharacterForCheckout>();
        character4UICheckout.transform.SetParent(parent);
        character4UICheckout.gameObject.layer = LayerMask.NameToLayer("PopupUI");
        character4UICheckout.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        character4UICheckout.Init(character, nIndex);
        return character4UICheckout;
    }

    /// <summary>
    /// Today-log copy. The skeleton is advanced by Update(0) after the skin is set and before the
    /// component is added. The component is returned with only parent, layer and rotation set, and
    /// no Init is called here.
    /// </summary>
    public static CharacterForTodayLog CreateUITodayLogCharacter(CharacterInStage character, Transform parent)
    {
        // 2. Create GameObject 리소스 잡을 때 리턴값 확인 (NULL)
        GameObject characterObj = CharacterResourceLoader.Instance.SpawnByResourceNameForPopup(character.ResourceName);
        if (characterObj == null)
        {
            Debug.LogWarning("Warning - Failed To Load By Resource Name");
            return null;
        }

        // 3. Set SkinName
        if (string.IsNullOrEmpty(character.SkinName) == false)
        {
            Skeleton skeleton = characterObj.GetComponent<SkeletonAnimation>().Skeleton;
            var skin = skeleton.Data.FindSkin(character.SkinName);
            if (skin != null)
            {
                skeleton.SetSkin(character.SkinName);
            }
            else
            {
                Debug.Log("No Skin Data of " + character.UName + ", SkinName : " + character.SkinName);
                skeleton.SetSkin("01");
            }
        }

        characterObj.GetComponent<SkeletonAnimation>().Update(0);

        // 4. Add Component & Init Action
        var todayLog = characterObj.AddComponent<CharacterForTodayLog>();
        todayLog.transform.SetParent(parent);
        todayLog.gameObject.layer = LayerMask.NameToLayer("PopupUI");
        todayLog.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        return todayLog;
    }
}
