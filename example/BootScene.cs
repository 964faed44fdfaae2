// The scenes and prefabs' contents that Unity would load from the game's scene and prefab files, which are
// not written here: the objects each scene holds at its root, and the few prefab contents that the game's
// code relies on beyond blank art (how many entries a serialized array has, which script a prefab holds).
using System;
using System.Collections.Generic;
using System.Reflection;
using AkilliMum.SRP.D2WeatherEffects.URP;
using Febucci.UI;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Zenvelin.SettingsGenerator;
using Zenvelin.UGUIComponentsForSettings;

public static class BootScene
{
    // The root objects of each scene, by scene name; every scene has the interface root and the view, popup, field and
    // room layers.
    static readonly Dictionary<string, Type[]> sceneObjects = new Dictionary<string, Type[]>
    {
        ["InnGame"] = new[] { typeof(StageManager), typeof(InnManagerOnStage), typeof(UISkillTilePool), typeof(ArrivalCharThumbManager), typeof(FM_StageManager) },
        // The developer's test scenes, each its tester.
        ["HappeningTester"] = new[] { typeof(HappeningTester) },
        ["QuestTester"] = new[] { typeof(QuestTester) },
        ["DialogueTester"] = new[] { typeof(DialogueTester) },
        ["FontAssetTester"] = new[] { typeof(FontAssetTester) },
    };

    // Prefabs whose file is named otherwise than the script they hold (by path, or by folder where it ends in '/').
    static readonly (string path, Type script)[] prefabScripts =
    {
        ("Prefabs/UI/Popups/Rulebook", typeof(UIRulebook)),
        ("Prefabs/UI/Popups/CollectionPopup", typeof(UICollectionPopup)),
        ("Prefabs/UI/Popups/SettingsPopup", typeof(UILanguageControlDropdown)),
        ("Prefabs/UI/Popups/CommonDifficultyPopup", typeof(DifficultyPopup)),
        ("Prefabs/UI/Popups/CommonNoticePopup", typeof(NoticePopup)),
        ("Prefabs/UI/Popups/CommonOkCancelPopup", typeof(OkCancelPopup)),
        ("Prefabs/UI/Popups/CommonPurchasePopup", typeof(PurchasePopup)),
        ("Prefabs/UI/Common/UICharacterThumbForArrival", typeof(ArrivalCharacterThumb)),
        ("Prefabs/Effects/DayInfoEffect", typeof(DayInfoMsg)),
        ("Prefabs/Effects/TurnInfoEffect", typeof(TurnInfoMsg)),
        ("Prefabs/Effects/VfxGetFame", typeof(GetFameEffect)),
        ("Prefabs/Effects/VfxTileExpand", typeof(TileExpandEffect)),
        ("Prefabs/Effects/VfxThunderboltOnStage", typeof(CFX_AutoDestructShuriken)),
        ("Prefabs/Effects/VfxFreezingOnStage", typeof(CFX_AutoDestructShuriken)),
        ("Prefabs/Effects/VfxUnitDeathOnStage", typeof(CFX_AutoDestructShuriken)),
        ("Prefabs/Effects/VfxUnitDeath", typeof(CFX_AutoDestructShuriken)),
        ("Prefabs/Models/ModelBase", typeof(SkeletonAnimation)),
        ("Prefabs/Models/ModelBase", typeof(MeshRenderer)),
        ("Prefabs/Models/ModelBase", typeof(EventTrigger)),
        ("Prefabs/InnBoardTiles/", typeof(UIBoardTileGroup)),
    };

    // How many entries a prefab's serialized arrays and lists hold where the stand-in's few blank ones don't fit the code.
    static readonly (Type script, string field, int count)[] entries =
    {
        (typeof(TitleView), "_snsButtons", 7),
        (typeof(UICollectionPopup), "_tabButtons", 6),
        (typeof(UICollectionVideo), "_listVideoItems", 13),  // the twelve themes' prologues and the epilogue
        (typeof(DialoguePortraitPopup), "simpleComments", 1),
        (typeof(UIMGoalStickerList), "_objLineRanks", 3),
        (typeof(UIMGoalStickerList), "_rankTooltips", 3),     // ranks B, A and S
        (typeof(UIMGoalStickerList), "_mGoalStickers", 20),   // a month's rewards, two rows of ten
        (typeof(UIMGoalItemList), "_mGoalLists", 20),         // a row for each of a month's goals
        (typeof(InnCheckoutPopup), "weatherIcons", 5),     // a stage's five days
        (typeof(GameResultPopup), "_objTokens", 3),        // the all, seaside and mountain tokens
        (typeof(GameResultPopup), "_labelTokens", 3),
        (typeof(UIQuickLoad), "_allTurn", 20),              // a stage's twenty turns, five days of four
        (typeof(BoardTileDetail), "_labelValues", 6),      // gold, fame, doubt, operation, service, food
        (typeof(BoardTileDetail), "_labelValueVars", 6),
        (typeof(BoardTileDetail), "_imgAbilConditions", 3),  // operation, service, food
        (typeof(BoardTileDetail), "_labelAbilConditions", 3),
        (typeof(UIPurchaseKnowhow), "_listKnowhowItem", KnowhowCategories * KnowhowSteps),
        (typeof(UIBoardTileOnStage), "_charThumbs", 8),    // the most guests a tile takes, a dormitory's third level
    };

    // The know-how board: a column for each of the five categories, a row for each step (one a fame tier).
    const int KnowhowCategories = 5, KnowhowSteps = 5;

    // Values that the prefabs set on each entry of a script's array or list, by the entry's index.
    static readonly (Type script, string field, string member, Func<int, object> value)[] entryValues =
    {
        (typeof(UIPurchaseKnowhow), "_listKnowhowItem", "_khCategoryType", i => i % KnowhowCategories + 1),
        (typeof(UIPurchaseKnowhow), "_listKnowhowItem", "_orderByCategory", i => (byte)(i / KnowhowCategories + 1)),
    };

    // Objects that a script's field points to and whose animation switches them off at its end (the host plays it).
    static readonly (Type script, string field)[] selfHidingFields =
    {
        (typeof(UITweenController), "targetObjects"),   // the skill mode's enter and quit transitions
    };

    // Scripts that the prefabs hold beside another script, where that script takes it with GetComponent.
    static readonly (Type script, Type companion)[] companions =
    {
        (typeof(CameraControl), typeof(SpringPosition)),
        (typeof(CameraControl), typeof(TweenPosition)),
        (typeof(CharacterForCheckout), typeof(EventTrigger)),
        (typeof(CharacterForCheckout), typeof(SkeletonAnimation)),
        (typeof(CharacterForTodayLog), typeof(EventTrigger)),
        (typeof(CharacterForTodayLog), typeof(SkeletonAnimation)),
        (typeof(CloudFlowEffect), typeof(SpriteRenderer)),
        (typeof(CommonDIButton), typeof(TweenScale)),
        (typeof(DialogueCommentSimple), typeof(TweenScale)),
        (typeof(InnButton), typeof(EventTrigger)),
        (typeof(InnManagerOnStage), typeof(InnAnimationController)),
        (typeof(SkillEffectIcon), typeof(TweenScale)),
        (typeof(SkillInfoTile), typeof(SkillTile)),
        (typeof(SkillSlotInputHandler), typeof(SkillInfoType)),
        (typeof(UIAtticIndicator), typeof(TweenScale)),
        (typeof(UIBattleSkillCard), typeof(UIKeyNavigationIfNotDialogue)),
        (typeof(UIBoardTile), typeof(UIButton)),
        (typeof(UIBoardTile), typeof(UIKeyNavigationToClick)),
        (typeof(UICameraControl), typeof(Camera)),
        (typeof(UICampStatusFame), typeof(UIShowToolip)),
        (typeof(UICampStatusIncome), typeof(TweenRestartOnEnable)),
        (typeof(UICampStatusIncome), typeof(UIWidget)),
        (typeof(UIExecuteOnUpdate), typeof(UIWidget)),
        (typeof(UIInnSupEffectIcon), typeof(TweenScale)),
        (typeof(UIKeyInfo), typeof(UIWidget)),
        (typeof(UIKeyNavigationToClick), typeof(UIButton)),
        (typeof(UILabelFlowPanel), typeof(UIPanel)),
        (typeof(UILanguageControl), typeof(BoxCollider)),
        (typeof(UILanguageControlDropdown), typeof(DropDownUGUI)),
        (typeof(UIMoveSkillCard), typeof(UIKeyNavigationIfNotDialogue)),
        (typeof(UIScrollviewScrollByGamepad), typeof(UIScrollView)),
        (typeof(UIStatusExp), typeof(TweenPosition)),
        (typeof(UITMPLocalize), typeof(TMP_Text)),
        (typeof(UITimelineCellReturnWorkerItem), typeof(TimelineCellReturnWorkerItem)),
        (typeof(UITokenInfo), typeof(TweenPosition)),
        (typeof(UIWorkerToken), typeof(TweenScale)),
    };

    // Scripts that the prefabs hold on an object that another script's field points to, where that script takes
    // them with GetComponent.
    static readonly (Type script, string field, Type companion)[] fieldCompanions =
    {
        (typeof(ArrivalIndicator), "pointSprite", typeof(Collider2D)),
        (typeof(ArrivalIndicator), "pointSprite", typeof(EventTrigger)),
        (typeof(ArrivalIndicator), "pointSprite", typeof(TweenScale)),
        (typeof(BattleWindow), "objDoubtVar", typeof(UIShowToolip)),
        (typeof(BattleWindow), "gridAdvUnits", typeof(UIGrid)),
        (typeof(BattleWindow), "gridPilUnits", typeof(UIGrid)),
        (typeof(CharacterHUD), "unitStatusInfo", typeof(UISprite)),
        (typeof(CharacterInfoToolTip), "charHudIndicator", typeof(UIShowToolip)),
        (typeof(DialogueCommentSimple), "imgArrow", typeof(TweenPosition)),
        (typeof(DialogueCommentSimple), "labelComment", typeof(TweenAlpha)),
        (typeof(DialoguePortraitAnimation), "NPCPortrait", typeof(MeshRenderer)),
        (typeof(DialoguePortraitPopup), "_textComment", typeof(TypewriterByCharacter)),
        (typeof(DialoguePortraitPopup), "dialogueContainer", typeof(UIPanel)),
        (typeof(FreeModeView), "_btn_continue", typeof(UIButtonCallbackController)),
        (typeof(FreeModeView), "_btn_start", typeof(UIButtonCallbackController)),
        (typeof(HappeningNoticePopup), "_cardScrollView", typeof(UIPanel)),
        (typeof(MGoalInfoPopup), "_mGoalPopupBase", typeof(TweenPosition)),
        (typeof(PowerComparisonGauge), "_thumb_varBox", typeof(UI2DSprite)),
        (typeof(QuestInfoPopup), "_hpnCard", typeof(TweenPosition)),
        (typeof(QuestInfoPopup), "_hpnCard", typeof(TweenScale)),
        (typeof(QuestInfoPopup), "_questCard", typeof(TweenPosition)),
        (typeof(QuestInfoPopup), "_questCard", typeof(TweenScale)),
        (typeof(TitleView), "_continueGame", typeof(UIButtonTitleMenu)),
        (typeof(TitleView), "_loadGame", typeof(UIButtonTitleMenu)),
        (typeof(TitleView), "_newGame", typeof(UIButtonTitleMenu)),
        (typeof(TitleView), "titleMenuSet", typeof(UIWidget)),
        (typeof(UIButtonControlOnExtras), "_targetObject", typeof(Renderer)),
        (typeof(UISkillCardList), "moveSkillCardObj", typeof(UIMoveSkillCard)),
        (typeof(UISkillCardList), "battleSkillCardObj", typeof(UIBattleSkillCard)),
        (typeof(BoardTileDetailCard), "_refHpnCard", typeof(UIHappeningCard)),
        (typeof(DialoguePortraitPopup), "playerChoicePrefab", typeof(DialogueChoiceButton)),
        (typeof(InnAtticManager), "_uiRefInteractDiag", typeof(UIAtticIndicator)),
        (typeof(UIDotNavigation), "_refDot", typeof(UISprite)),
        (typeof(UIHappeningCardList), "_hpnCardObject", typeof(UIHappeningCard)),
        (typeof(UIQuestCardList), "_questCardObject", typeof(UIQuestCard)),
        (typeof(UICampStatusFame), "_effectRefreshGauge", typeof(UITweener)),
        (typeof(UICampStatusInfo), "damageBg", typeof(TweenAlpha)),
        (typeof(UICampStatusInfo), "lab_doubt", typeof(UIShowToolip)),
        (typeof(UICampStatusInfo), "lab_doubt_var", typeof(TweenAlpha)),
        (typeof(UICharacterThumbForCapInfo), "_objSuiteIcon", typeof(TweenScale)),
        (typeof(UICharacterThumbForCapInfo), "_objSuiteIcon", typeof(UISprite)),
        (typeof(UICollectionAdvThumbItem), "_thumbRoot", typeof(TweenScale)),
        (typeof(UICollectionAdventurers), "_containerRight", typeof(TweenAlpha)),
        (typeof(UICollectionDialogues), "_containerRight", typeof(TweenAlpha)),
        (typeof(UIDiagCommentBalloon), "_textComment", typeof(TypewriterByCharacter)),
        (typeof(UIDialogueImageLoader), "_uiSprite", typeof(TweenAlpha)),
        (typeof(UIEventCountInfo), "_imgIcon", typeof(UIShowToolip)),
        (typeof(UIEventCountInfo), "_imgIconGroupB", typeof(UIShowToolip)),
        (typeof(UIExecuteButton), "_btnLabel", typeof(UILocalize)),
        (typeof(UIFameTierPlate), "_labelTitle", typeof(UILocalize)),
        (typeof(UIHappeningCard), "hpnCardButton", typeof(UIKeyNavigation)),
        (typeof(UIInnBoardFameTier), "gaugeFame", typeof(UIShowToolip)),
        (typeof(UIInnSupEffectIcon), "_iconImg", typeof(UIShowToolip)),
        (typeof(UIQuestCard), "_animCardRoot", typeof(TweenScale)),
        (typeof(UIQuestCard), "questCardButton", typeof(UISprite)),
        (typeof(UISkillCardList), "saraSkillGrid", typeof(TweenRestartOnEnable)),
        (typeof(UISkillTile), "_btnDelete", typeof(UIKeyNavigationOnDeleteBtn)),
        (typeof(UISkillTile), "_btnSetup", typeof(UIKeyNavigation)),
        (typeof(UIStatusExp), "expIcon", typeof(UIShowToolip)),
        (typeof(UIStatusExp), "lab_expVariable", typeof(TweenAlpha)),
        (typeof(UIStatusGold), "_varGoldText", typeof(TweenAlpha)),
        (typeof(UISubTabButton), "_labelTitle", typeof(UILocalize)),
        (typeof(WeatherEffect), "_mainCamera", typeof(CameraControl)),
        (typeof(WeatherEffect), "_mainCamera", typeof(D2FogsSprite)),
        (typeof(WeatherEffect), "_mainCamera", typeof(D2SnowsSprite)),
        (typeof(WeatherEffect), "lighteningObj", typeof(TweenAlpha)),
        (typeof(HappeningTester), "_refButton", typeof(UILabel)),   // the list's entry, a labelled button
        (typeof(QuestTester), "_refButton", typeof(UILabel)),
    };

    // Objects that a script's field points to whose tweens the scene saves disabled, to play only when the code plays them.
    static readonly (Type script, string field)[] stillTweens =
    {
        (typeof(QuestTester), "_questcardThumb"),   // the tester's card, which no quest list lays out
    };

    // Fields typed as a base class whose object in the prefab holds a script derived from it.
    static readonly (Type script, string field, Type held)[] fieldScripts =
    {
        (typeof(StageMenuPopup), "_systemTab", typeof(StageMenuSystemTab)),
    };

    // Entries of a script's list whose field the prefabs point back at that script (the card that the items sit on).
    static readonly (Type script, string list, string field)[] ownerFields =
    {
        (typeof(UIHappeningCard), "_workerItems", "_uiHpnCard"),
        (typeof(UIHappeningCard), "_goldItems", "_uiHpnCard"),
    };

    // Objects that a script's field points to and that the prefabs save inactive (popups shown only for a moment).
    static readonly (Type script, string field)[] inactiveFields =
    {
        (typeof(UIStatusExp), "lab_expVariable"),
        (typeof(UICollectionGallery), "_eventCG"),
        (typeof(UIStatusGold), "_varGoldText"),
        (typeof(DialoguePortraitPopup), "dialogueContainer"),   // shown when a dialogue begins
        (typeof(InnLobbyView), "purchaseKnowhow"),               // the knowhow menu, shown when it is opened
    };

    // What a script's long-press button runs when its press is held to the end, as the scene gives it: a method of the script.
    static readonly (Type script, string field, string method)[] longPressFinishes =
    {
        (typeof(EpilogueView), "_buttonSkip", nameof(EpilogueView.ClickToEnd)),
    };

    // Entries of a script's array that the prefabs save inactive (labels shown only for a moment).
    static readonly (Type script, string field)[] inactiveEntries =
    {
        (typeof(UITokenInfo), "_labelTokenVars"),   // the token change labels, "+n" shown for a moment
    };

    // Entries of a script's array that the prefabs lay out together in a box of their own, which the script hides and shows.
    static readonly (Type script, string field)[] boxedEntries =
    {
        (typeof(UIManageInn), "_campTab"),   // the camp tabs, hidden while both camps are seen
    };

    // Children that the prefabs lay out under the object that a script's field points to, each holding a script.
    static readonly (Type script, string field, Type child, int count)[] fieldChildren =
    {
        (typeof(UICollectionAdventurers), "_gridList", typeof(UICollectionAdvThumbItem), 12),
        // Rows for the stage continue slot, the autosave and the ten numbered slots.
        (typeof(SaveLoadView), "_gridSavePoints", typeof(UISaveSlot), DIConstants.SaveSlotCountMAX + 2),
    };

    // Children that the prefabs lay out under a script's own object, each holding a script with a value set by its index.
    static readonly (Type script, Type child, int count, string member, Func<int, object> value)[] children =
    {
        (typeof(UISkillCardList), typeof(UIDrawSkillCard), 2, "_drawHappeningType", i => i),   // the black market's and the local event's
    };

    // The animation a skeleton of a script's field starts looping, as the scene sets it.
    static readonly (Type script, string field, string animation)[] startAnimations =
    {
        (typeof(InnAnimationController), "innAnimation", "close"),
    };

    // Values that the scenes set on a script's field, where the blank default doesn't fit the code.
    static readonly (Type script, string field, Func<object> value)[] values =
    {
        (typeof(DialogueTester), "dialogueName", () => TableDataManager.Instance.DiagDatas[0].diagSceneName),   // a dialogue of the data
    };

    // Values that the prefabs set on the object a script's field points to, where the blank default doesn't fit the code.
    static readonly (Type script, string field, string member, object value)[] fieldValues =
    {
        (typeof(UIEnterInnInfoByCamp), "_tableTiles", "columns", 3),   // room tiles three a row (two with a dormitory)
        (typeof(SaveLoadView), "_inputfield", "mValue", "1"),           // the first week, where its "New Game" starts
    };

    // The settings asset's bool settings by id: full screen, and the effect setting, whose connection switches off the
    // settings volume's effect (on when the setting is off).
    const string FullScreenSetting = "FullScreen", EffectOffSetting = "PostProcessingEffectOff";

    // The toggles that a settings menu's prefab holds, each of a bool setting of the settings asset.
    static readonly (string path, string toggle, string setting)[] settingToggles =
    {
        ("Prefabs/UI/Popups/SettingsPopup", "FullScreenToggle", FullScreenSetting),
        ("Prefabs/UI/Popups/SettingsPopup", "EffectToggle", EffectOffSetting),
    };

    // The boot scene: the main camera and the Managers object (with its PlayerInput, the sound manager and one
    // font per known language) that lives on across scenes.
    static bool hooked;

    public static Managers Make()
    {
        // The sound folder holds the game's sound data assets.
        UnityHost.AssetTypeOf = path => path.StartsWith("Audio/") ? typeof(SoundDataAsset) : null;
        if (!hooked)
        {
            hooked = true;
            UnityHost.BlankPrefabLoaded += (path, prefab) =>
            {
                foreach (var (prefix, script) in prefabScripts)
                    if (path.StartsWith(prefix) && prefab.GetComponent(script) == null) prefab.AddComponent(script);
                if (path.StartsWith(AtticRooms)) LayAtticRoom(prefab, int.Parse(path.Substring(AtticRooms.Length)));
                foreach (var (prefabPath, name, setting) in settingToggles)
                    if (path == prefabPath)
                    {
                        var toggle = UnityHost.AddBlankChild(prefab, name).AddComponent<ToggleUGUI>();
                        toggle.SettingsProvider = Managers.Instance.SettingsProvider;
                        toggle.SettingID = setting;
                    }
            };
            UnityHost.BlankComponentAdded += component =>
            {
                foreach (var (script, field, count) in entries)
                    if (script.IsInstanceOfType(component)) Entries(component, field, count);
                if (component is TileMap map) LayTiles(map);
                if (component is SkillTileMap skillMap) LaySkillTiles(skillMap);
                if (component is InnLobbyTileGroup || component is UIInnBoard || component is TodayLogBoardTilesByCamp) LayBoard(component);
                foreach (var (script, companion) in companions)
                    if (script.IsInstanceOfType(component) && component.GetComponent(companion) == null) component.gameObject.AddComponent(companion);
                foreach (var (script, field, animation) in startAnimations)
                    if (script.IsInstanceOfType(component))
                    {
                        var skeleton = (SkeletonAnimation)Get(component, field);
                        skeleton.AnimationName = animation;
                        skeleton.loop = true;
                    }
                foreach (var (script, field, value) in values)
                    if (script.IsInstanceOfType(component)) Set(component, field, value());
                foreach (var (script, field, member, value) in fieldValues)
                    if (script.IsInstanceOfType(component)) Set(Get(component, field), member, value);
                foreach (var (script, field, member, value) in entryValues)
                    if (script.IsInstanceOfType(component))
                    {
                        int i = 0;
                        foreach (var entry in (System.Collections.IEnumerable)Get(component, field)) Set(entry, member, value(i++));
                    }
                foreach (var (script, field) in selfHidingFields)
                    if (script.IsInstanceOfType(component))
                        foreach (GameObject target in (System.Collections.IEnumerable)Get(component, field)) target.AddComponent<SelfHidingAnimation>();
                foreach (var (script, field) in inactiveEntries)
                    if (script.IsInstanceOfType(component))
                        foreach (Component entry in (System.Collections.IEnumerable)Get(component, field)) entry.gameObject.SetActive(false);
                foreach (var (script, field) in boxedEntries)
                    if (script.IsInstanceOfType(component))
                    {
                        var box = UnityHost.AddBlankChild(component.gameObject, field + "Box").transform;
                        foreach (Component entry in (System.Collections.IEnumerable)Get(component, field)) entry.transform.SetParent(box);
                    }
                foreach (var (script, field) in stillTweens)
                    if (script.IsInstanceOfType(component))
                        foreach (var tween in ((Component)Get(component, field)).GetComponentsInChildren<UITweener>(true)) tween.enabled = false;
                foreach (var (script, field) in inactiveFields)
                    if (script.IsInstanceOfType(component)) FieldObject(component, field).SetActive(false);
                foreach (var (script, field, method) in longPressFinishes)
                    if (script.IsInstanceOfType(component))
                        ((UILongPressButton)Get(component, field)).onFinish.Add(new EventDelegate((MonoBehaviour)component, method));
                foreach (var (script, field, child, count) in fieldChildren)
                    if (script.IsInstanceOfType(component))
                        for (int i = 0; i < count; i++) UnityHost.AddBlankChild(((Component)Get(component, field)).gameObject, child.Name + i).AddComponent(child);
                foreach (var (script, child, count, member, value) in children)
                    if (script.IsInstanceOfType(component))
                        for (int i = 0; i < count; i++) Set(UnityHost.AddBlankChild(component.gameObject, child.Name + i).AddComponent(child), member, value(i));
                foreach (var (script, list, field) in ownerFields)
                    if (script.IsInstanceOfType(component))
                        foreach (var entry in (System.Collections.IEnumerable)Get(component, list))
                        {
                            if (Get(entry, field) is Component blank && blank != component) UnityEngine.Object.DestroyImmediate(blank.gameObject);
                            Set(entry, field, component);
                        }
                foreach (var (script, field, held) in fieldScripts)
                    if (script.IsInstanceOfType(component))
                    {
                        var blank = (Component)Get(component, field);
                        Set(component, field, blank.gameObject.AddComponent(held));
                        UnityEngine.Object.DestroyImmediate(blank);
                    }
                foreach (var (script, field, companion) in fieldCompanions)
                {
                    if (!script.IsInstanceOfType(component)) continue;
                    var target = FieldObject(component, field);
                    if (target != null && target.GetComponent(companion) == null) target.AddComponent(companion);
                }
            };
        }
        // The host's Reset drops the scene handlers, so this one is added on every boot.
        SceneManager.sceneLoaded += (scene, mode) => FillScene(scene.name);
        PreparePrefabs();
        FillScene("Boot");
        var managers = UnityHost.AddSceneObject<Managers>("Managers");
        managers.gameObject.AddComponent<PlayerInput>();
        managers.gameObject.AddComponent<SoundManager>();
        foreach (var field in new[] { "_ttfTitleFonts", "_ttfFonts" })
        {
            var fonts = new List<Font>();
            foreach (var language in Localization.knownLanguages) fonts.Add(new Font { name = language });
            Set(managers, field, fonts);
        }
        // The settings asset: its full screen setting, and its effect setting over the scene's settings volume, whose
        // saved value the asset puts through at load.
        managers.FullScreenID = FullScreenSetting;
        managers.gameObject.AddComponent<SettingsVolume>();
        var effectOff = managers.SettingsProvider.Settings.GetOrCreateBool(EffectOffSetting, false);
        effectOff.SetConnection(new PostProcessingEffectEnabledConnectionBuiltIn<PostProcessEffectSettings>());
        effectOff.GetConnection().Set(effectOff.GetValue());
        return managers;
    }

    // A scene opened on its own, as the editor plays it: the boot scene's Managers, then that scene's objects.
    public static void Open(string scene)
    {
        Make();
        SceneManager.LoadScene(scene);
    }

    static void FillScene(string name)
    {
        var camera = UnityHost.AddSceneObject<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        if (name == "InnGame") camera.gameObject.AddComponent<CameraControl>();
        foreach (var layer in new[] { typeof(UIRoot), typeof(ViewLayer), typeof(PopupLayer), typeof(FieldLayer), typeof(RoomLayer) })
            UnityHost.AddSceneObject(layer);
        if (sceneObjects.TryGetValue(name, out var types))
            foreach (var type in types) UnityHost.AddSceneObject(type);
    }

    // The stage's roads, as the stage scene lays them out for each camp: three lanes from the spawn row, through a
    // way point row where visitors step in, up to a crossroad, where a guest with enough fame turns in to the inn's entrance and the rest go past and away.
    const int FirstRoadRow = 2, CrossroadRow = 12, GoAwayRow = 13, EnterRow = 14;

    static void LayTiles(TileMap map)
    {
        foreach (var camp in new[] { CampType.MOUNTAIN, CampType.SEASIDE })
            for (int row = 0; row <= EnterRow; row++)
                for (int lane = 0; lane < 3; lane++)
                {
                    var tile = UnityHost.AddBlankChild(map.gameObject, $"Tile_{camp}_{row}_{lane}").AddComponent<Tile>();
                    tile.camp = camp;
                    tile.tilePos = new TileIndex(row, lane);
                    tile.type = row == 0 ? TileType.Spawn : row < FirstRoadRow ? TileType.SpawnWP : row < CrossroadRow ? TileType.Normal
                        : row == CrossroadRow ? TileType.Crossroad : row == GoAwayRow ? TileType.GoAway : TileType.Enter;
                    tile.nextRow1 = row == CrossroadRow ? GoAwayRow : row + 1;
                    tile.nextRow2 = EnterRow;
                    // Each road row has its skill tile, where the inn's move skills are set.
                    tile.relatedSkillTileIndex = tile.type == TileType.Normal ? row - FirstRoadRow : -1;
                    tile.transform.localPosition = new Vector3((camp == CampType.MOUNTAIN ? -1 : 1) * (2 + lane), row, 0);
                }
        // Each road row's skill tile stands on its own lane, where a guest steps aside onto the skill (its portal).
        foreach (var camp in new[] { CampType.MOUNTAIN, CampType.SEASIDE })
            for (int row = FirstRoadRow; row < CrossroadRow; row++)
            {
                var tile = UnityHost.AddBlankChild(map.gameObject, $"Tile_{camp}_{row}_{DIConstants.LaneNumOfSkillTile}").AddComponent<Tile>();
                (tile.camp, tile.tilePos, tile.type, tile.nextRow1, tile.nextRow2) = (camp, new TileIndex(row, DIConstants.LaneNumOfSkillTile), TileType.Normal, row + 1, EnterRow);
                tile.relatedSkillTileIndex = row - FirstRoadRow;
                tile.transform.localPosition = new Vector3((camp == CampType.MOUNTAIN ? -1 : 1), row, 0);
            }
    }

    static void LaySkillTiles(SkillTileMap map)
    {
        foreach (var camp in new[] { CampType.MOUNTAIN, CampType.SEASIDE })
            for (int row = FirstRoadRow; row < CrossroadRow; row++)
            {
                var child = UnityHost.AddBlankChild(map.gameObject, $"SkillTile_{camp}_{row}");
                child.AddComponent<SkillInfoTile>();   // and the skill tile that sits beside it
                // The tile's slot, where a move skill is placed and deleted.
                UnityHost.AddBlankChild(child, "Slot").AddComponent<SkillSlotInputHandler>();
                var skillTile = child.GetComponent<SkillTile>();
                Set(skillTile, "_index", row - FirstRoadRow);
                Set(skillTile, "_closeTileRow", row);
                Set(skillTile, "_camp", camp);
                Set(skillTile, "_skillTileType", UsableTileType.NormalTile);
            }
    }

    // A camp's inn board: six facility spaces (positions 0 to 5), then seven room spaces (6 to 12).
    const int FacilSpaces = 6, RoomSpaces = 7;

    static void LayBoard(Component board)
    {
        bool slots = board is TodayLogBoardTilesByCamp;
        foreach (var (field, first, count) in slots
            ? new[] { ("_facilTileSlots", 0, FacilSpaces), ("_roomTileSlots", FacilSpaces, RoomSpaces) }
            : new[] { ("_arrayfacilTiles", 0, FacilSpaces), ("_arrayRoomTiles", FacilSpaces, RoomSpaces) })
        {
            var tiles = new UIBoardTile[count];
            var objects = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                var child = UnityHost.AddBlankChild(board.gameObject, field + i);
                objects.Add(child);
                if (slots) continue;
                tiles[i] = child.AddComponent<UIBoardTile>();
                Set(tiles[i], "_posIndex", first + i);
            }
            Set(board, field, slots ? objects : tiles);
        }
    }

    // A week's attic room, as its prefab lays it out along the floor that Sara walks: the collection's object, and a
    // character for each of the week's attic dialogues.
    const string AtticRooms = "Prefabs/Attic/AtticLobby_s";

    static void LayAtticRoom(GameObject room, int week)
    {
        var group = room.AddComponent<AtticRoomGroup>();
        foreach (var blank in group.AtticObjects) UnityEngine.Object.DestroyImmediate(blank.gameObject);
        var objects = new List<AtticObject> { AtticThing(room, "Collection", AtticObjectType.OBJECT, "collection", -3f) };
        foreach (var attic in TableDataManager.Instance.InnAtticDatas)
            if (attic.week == week) objects.Add(AtticThing(room, attic.atticUName, AtticObjectType.CHARACTER, attic.atticUName, 1.5f * objects.Count));
        Set(group, "_atticObjects", objects.ToArray());
    }

    static AtticObject AtticThing(GameObject room, string name, AtticObjectType type, string dialogue, float x)
    {
        var thing = UnityHost.AddBlankChild(room, name).AddComponent<AtticObject>();
        Set(thing, "_objectType", type);
        Set(thing, "_atticDiagName", dialogue);
        thing.transform.localPosition = new Vector3(x, 0, 0);
        return thing;
    }

    static void PreparePrefabs()
    {
        var title = Resources.Load<GameObject>("Prefabs/UI/Views/TitleView").GetComponent<TitleView>();
        // The build info label sits in a box of its own, which the title hides by build.
        var demoLabel = (Component)Get(title, "_demoLabel");
        demoLabel.transform.SetParent(UnityHost.AddBlankChild(title.gameObject, "BuildInfo").transform);
        for (var view = ViewType.Theme01PrologueView; view <= ViewType.Theme12PrologueView; view++) OneHub(view.ToString());
    }

    // A prologue of one hub: blank art has no cuts to chain.
    static void OneHub(string view)
    {
        var prologue = Resources.Load<GameObject>("Prefabs/UI/Views/" + view).GetComponent<MonoBehaviour>();
        Set(Get(prologue, "_startPoint"), "_next", null);
    }

    // A serialized array or list of a script, given the entries that the prefab lists: blank children, or their
    // components.
    static void Entries(Component script, string field, int count)
    {
        var info = Field(script.GetType(), field);
        var type = info.FieldType;
        var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        var list = type.IsArray ? Array.CreateInstance(element, count) : (System.Collections.IList)Activator.CreateInstance(type);
        for (int i = 0; i < count; i++)
        {
            var child = UnityHost.AddBlankChild(script.gameObject, field + i);
            object entry = element == typeof(GameObject) ? child : element == typeof(Transform) ? child.transform : child.AddComponent(element);
            if (type.IsArray) list[i] = entry; else list.Add(entry);
        }
        info.SetValue(script, list);
    }

    static object Get(object target, string field) => Field(target.GetType(), field).GetValue(target);

    // The object that a script's field points to, whether the field holds it or a script on it.
    static GameObject FieldObject(Component script, string field) => Get(script, field) switch { Component c => c.gameObject, GameObject g => g, _ => null };

    static void Set(object target, string field, object value)
    {
        var info = Field(target.GetType(), field);
        info.SetValue(target, info.FieldType.IsEnum && value is int number ? Enum.ToObject(info.FieldType, number) : value);
    }

    static FieldInfo Field(Type type, string name) => type == null ? null :
        type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) ?? Field(type.BaseType, name);
}

// The host's part of an animation that ends by switching its object off: it plays for a moment once the object is shown.
public class SelfHidingAnimation : MonoBehaviour
{
    const float Length = 0.3f;
    float shownAt;

    void OnEnable() => shownAt = Time.time;

    void Update()
    {
        if (Time.time - shownAt >= Length) gameObject.SetActive(false);
    }
}
