/*
 * Runs the battle screen from opening to close. Open calls Init, which resets the death counters
 * and rebuilds the battle characters, both ready units and skill-summoned NPCs. It then has
 * BattleManager compute the battle values and fills the per-camp thumbnail rows. SetReady runs
 * stage events and shows each camp's HP and power totals with the expected results. When the phase
 * executes, reserved battle skills are confirmed and the action controller's coroutine plays the
 * battle; EndBattleSeq then shows the score. Hide destroys every battle character, applies the
 * winner's rewards, unsubscribes from PhaseManager and fires the close callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Spine;
using Spine.Unity;

public class BattleWindow : MonoBehaviour
{
    /// <summary>
    /// Filled on the first read of Instance; nothing in this class clears it.
    /// </summary>
    private static BattleWindow _instance;

    public BattleWindowActionController btWinActionController;
    public UILabel _labHpVarFore, _labHpVarSea, _labPowerVarFore, _labPowerVarSea;
    public UIButton endBattleButton;

    public SkeletonAnimation backgroundSkeletone;

    public BattleScore tempBattleScore;

    public GameObject objDoubtVar;

    public GameObject objAdvUnitCount, objPilUnitCount;
    public GameObject gridAdvUnits, gridPilUnits;

    public BattleWindowExpectedResult expectedResult_Seaside, expectedResult_Mountain;    

    public UIButton btnSelectingAdv, btnSelectingPil, btnSelectingAll;
    public UILabel textDoubtAlertForest, textDoubtAlertSeaside, textDoubtAlertAll;

    public TileMap battleTileMap; 

    public BattleCharacterThumb refCharThumb;    
    private List<BattleCharacterThumb> _uiTokensInMountain = new List<BattleCharacterThumb>();
    private List<BattleCharacterThumb> _uiTokensInSeaside = new List<BattleCharacterThumb>();
    /// <summary>
    /// Token-count threshold: above it RefreshUITokenObj switches its source list, and
    /// ResizeTokenList uses it as the top of its middle case. CreateUITokenObj tops each list up to
    /// 14 thumbs regardless of this value.
    /// </summary>
    private readonly int NUM_OF_TOKEN_OBJS = 10;

    // 스킬을 통해서 전투에 추가된 NPC들에 대한 배치 데이터 (영웅, 군병 포함 3~5명 배치)    
    int[,] _posForOddNumNPC = new int[5, 2] { { 105, 120 },
                                            { 40, 50 }, { 105, -20 },
                                            { 40, -120 }, { 105, -200 } };

    /// <summary>
    /// Even-count layout, used by CreateBattleObject when the name list has 2 or 4 entries. Each
    /// row is an {x, y} local offset under the background. The x value is negated for seaside
    /// characters.
    /// </summary>
    int[,] _posForEvenNumNPC = new int[4, 2] { { 105, 120 },
                                            { 105, 20 },
                                            { 105, -80 },
                                            { 105, -200 } };
    /// <summary>
    /// The odd table is also used for every skill-created NPC, indexed by creation order. For
    /// example, the third NPC of a skill lands at {105, -20}.
    /// </summary>
    public int[,] PosForOddNumNPC => _posForOddNumNPC;
    public int[,] PosForEvenNumNPC => _posForEvenNumNPC;
    public List<BattleCharacterThumb> uiTokensInMountain => _uiTokensInMountain;
    public List<BattleCharacterThumb> uiTokensInSeaside => _uiTokensInSeaside;

    public bool IsOpen => gameObject.activeSelf;
    /// <summary>
    /// The first read builds the window from the prefab through CreateWindow, inactive. Later reads
    /// return the same component.
    /// </summary>
    public static BattleWindow Instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = CreateWindow().GetComponent<BattleWindow>();
            }
            return _instance; 
        }
    }

    /// <summary>
    /// Camp head counts taken after characters are created. OnDiedCharacter adds to the death
    /// counts. ShowBattleScore subtracts deaths from heads to get survivors.
    /// </summary>
    int _advCountBeforeBattle, _pilCountBeforeBattle;
    int _advDeathCount, _pilDeathCount;
    /// <summary>
    /// Holds the black-market tick count at opening, then is overwritten with the ticks elapsed by
    /// the time the score shows.
    /// </summary>
    int _countSpoils;
    public bool isSelectCampMode;

    /// <summary>
    /// Captured once in Awake so Init can put the count widgets back where they started after a
    /// battle has moved them.
    /// </summary>
    Vector3 _originAdvHpPosition, _originPilHpPosition;

    Vector3 originWindowPosition;

    /// <summary>
    /// Both callbacks are one-shot: each is invoked at most once and then cleared.
    /// </summary>
    System.Action _callbackClose;
    System.Action _callbackReady;
    void Awake()
    {
        _originAdvHpPosition = objAdvUnitCount.transform.localPosition;
        _originPilHpPosition = objPilUnitCount.transform.localPosition;        
    }

    /// <summary>
    /// Keeps the window hidden until Open activates it.
    /// </summary>
    public void BattleWindowOnLoad()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Init runs before the window is activated. The ready callback is only stored here and fires
    /// later, from SetReady.
    /// </summary>
    public void Open(System.Action callbackReady = null, System.Action callbackClose = null)
    {
        Init();
        gameObject.SetActive(true);

        SoundManager.Instance.PlayBGMByName("bgm_battleReady");

        _callbackReady = callbackReady;
        _callbackClose = callbackClose;
    }

    void Init()
    {
        // # 전투창을 열 때마다 호출 #
        // 하나의 '전투' 시작할 때 호출
        // > 1) 해당 턴에 적용될 '전투력'과 'HP'를 계산
        // > 2) 각 캐릭터의 체력 및 능력치를 해당 수치로 초기화
        // > 3) UI 표시
        _advDeathCount = 0;
        _pilDeathCount = 0;

        // Snapshot for the spoils count. If the tick count is 12 now and 15 when the score
        // appears, ShowBattleScore reports 3.
        _countSpoils = InnManagerOnStage.Instance.BlackMarketEventCon.CurTickCount;

        // 전투 직후의 전투창 위젯이 어그러지지 않도록
        objAdvUnitCount.transform.localPosition = _originAdvHpPosition;
        objPilUnitCount.transform.localPosition = _originPilHpPosition;

        // Resets both count widgets to unit scale, since the end of the previous battle may have
        // left them scaled.
        objAdvUnitCount.transform.localScale = objPilUnitCount.transform.localScale = Vector3.one;
        // Background scale is reapplied each opening so every battle starts with the same framing.
        backgroundSkeletone.transform.localScale = Vector3.one * 1.15f;

        // Order matters here. Values are reset first, then all characters are registered through
        // AddCharacter, then CalculateBattleData runs over the full set. Skill NPCs must therefore
        // be added before the calculation to be included.
        BattleManager.Instance.InitBattleValues();
        CreateBattleCharactersInAllCamp();
        CreateBattleCharactersBySkill();
        BattleManager.Instance.CalculateBattleData();

        // These counts include skill-created NPCs, which are already in AllBTCharacters even
        // though they are inactive.
        _advCountBeforeBattle = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.MOUNTAIN).Count;
        _pilCountBeforeBattle = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.SEASIDE).Count;

        InitUITokens();

        btWinActionController.Init();        
        
        // Paired with the unsubscribe in Hide, so the handler only reacts while the window is
        // open.
        PhaseManager.Instance.OnExecuteAction += OnExecuteAction;
        
        endBattleButton.gameObject.SetActive(false);
        tempBattleScore.gameObject.SetActive(false);

        DeactivateSelectingCampBtns();

        // The tooltip text is looked up again on every opening, so it follows the current
        // localization.
        objDoubtVar.GetComponent<UIShowToolip>().tooltipDesc = Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_DOUBT_DESC");

        objAdvUnitCount.SetActive(true);
        objPilUnitCount.SetActive(true);
        
        expectedResult_Seaside.Init();
        expectedResult_Mountain.Init();
        objDoubtVar.SetActive(true);        
    }
    
    public void SetReady()
    {
        // When a stage event starts a dialogue, readiness waits until that dialogue closes;
        // otherwise the callback fires now. Either way ReflectBattleVar runs immediately. It comes
        // after the event check because that check may add characters through CreateBattleObject.
        if (PlayInnEventsOnBattleWindowInit())
        {
            DialoguePortraitPopup.Instance.dialogueCloseAction += () =>
            {
                _callbackReady?.Invoke();
                _callbackReady = null;
            };
        }
        else
        {
            _callbackReady?.Invoke();
            _callbackReady = null;
        }
        ReflectBattleVar();
    }

    /// <summary>
    /// Thumbs must exist before they are filled, and they must be filled before RepositionTokenList
    /// picks out the active ones.
    /// </summary>
    void InitUITokens()
    {        
        CreateUITokenObj(CampType.MOUNTAIN);
        CreateUITokenObj(CampType.SEASIDE);

        RefreshUITokenObj(CampType.MOUNTAIN);
        RefreshUITokenObj(CampType.SEASIDE);

        RepositionTokenList();
    }

    void CreateUITokenObj(CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
            return;

        List<BattleCharacterThumb> list = camp == CampType.MOUNTAIN ? _uiTokensInMountain : _uiTokensInSeaside;
        Transform refTransform = camp == CampType.MOUNTAIN ? gridAdvUnits.transform : gridPilUnits.transform;

        // Tops the list up to 14. Thumbs from earlier openings are kept and reused, so after the
        // first battle this loop creates nothing.
        for (int i = list.Count; i < 14; i++)
        {
            BattleCharacterThumb newUIToken = Instantiate(refCharThumb);
            newUIToken.transform.SetParent(refTransform);
            newUIToken.transform.localScale = Vector3.one;
            newUIToken.gameObject.SetActive(true);
            list.Add(newUIToken);
        }
    }

    public void RefreshUITokens()
    {
        RefreshUITokenObj(CampType.MOUNTAIN);
        RefreshUITokenObj(CampType.SEASIDE);
        RepositionTokenList();
    }

    /// <summary>
    /// Picks a data source per camp. If BattleManager's alive-token list for the camp holds more
    /// than NUM_OF_TOKEN_OBJS (10) entries, the thumbs show the camp's enabled characters with
    /// their max HP. Otherwise they show the alive tokens with 1 as the value. For example, 12
    /// alive forest tokens take the first branch, and only as many characters as there are thumbs
    /// are shown.
    /// </summary>
    void RefreshUITokenObj(CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE)
            return;

        List<CharacterForBattle> refTokens = camp == CampType.MOUNTAIN ? BattleManager.Instance.AlivedTokens_forest : BattleManager.Instance.AlivedTokens_seaside;
        List<BattleCharacterThumb> thumblist = camp == CampType.MOUNTAIN ? _uiTokensInMountain : _uiTokensInSeaside;
        Transform refTransform = camp == CampType.MOUNTAIN ? gridAdvUnits.transform : gridPilUnits.transform;
        List<CharacterForBattle> refAliveTokens_allField = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == camp && x.IsEnabled);

        // Hides every thumb first, so thumbs beyond the current count stay hidden in both
        // branches.
        foreach (var thumb in thumblist)
            thumb.gameObject.SetActive(false);

        if (refTokens.Count > NUM_OF_TOKEN_OBJS)
        {
            // '경계 상태'가 아용중이므로 refAliveTokensInField 으로 동기화
            for (int i = 0; i < thumblist.Count; i++)
            {
                if (i < refAliveTokens_allField.Count)
                {
                    thumblist[i].SetCharacterThumbnail(refAliveTokens_allField[i], true, refAliveTokens_allField[i].MaxHP);
                    thumblist[i].gameObject.SetActive(true);
                }
                else
                    thumblist[i].HideCharacterThumbnail();
            }
            return;
        }

        // '경계 상태'를 사용하지 않으므로 refTokens 으로 동기화
        for (int i = 0; i < thumblist.Count; i++)
        {
            if (i < refTokens.Count)
                thumblist[i].SetCharacterThumbnail(refTokens[i], false, 1);
            else
                thumblist[i].HideCharacterThumbnail();
        }

        // After filling, a thumb stays visible only if it ended up bound to a character, meaning
        // its RefBattleID is non-empty.
        foreach (var thumb in thumblist)
        {
            if (thumb.RefBattleID != "")
                thumb.gameObject.SetActive(true);
            else
                thumb.gameObject.SetActive(false);
        }
    }

    public void Hide(bool isForQuickLoad = false)
    {
        // Walks AllBTCharacters from the last index down to 0. The index is decremented before
        // each read, and null entries are skipped.
        var nOfAliveBattleObjs = BattleManager.Instance.AllBTCharacters.Count;
        while (nOfAliveBattleObjs > 0)
        {
            var btUnit = BattleManager.Instance.AllBTCharacters[--nOfAliveBattleObjs];
            if (btUnit == null)
                continue;
            btUnit.Destroy();
        }

        CampType winnerCamp = BattleManager.Instance.WinnerCamp;
        // Rumor count, doubt, tokens and gold for supporting the winner are all applied only when
        // a winning camp is set.
        if(winnerCamp != CampType.NONE)
        {
            InnManagerOnStage.Instance.AddRumorEventCount(winnerCamp);
            InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(BattleManager.Instance.GetDoubtVar(winnerCamp, true), winnerCamp, true);
            InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(BattleManager.Instance.GetTokenCount(winnerCamp), winnerCamp);
            InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(BattleManager.Instance.GetGoldTipForSup(winnerCamp), winnerCamp, true);
        }       
        
        PhaseManager.Instance.OnExecuteAction -= OnExecuteAction;

        gameObject.SetActive(false);
        
        SkillManager.Instance.EnableBattleSkillCards(false);

        _callbackClose?.Invoke();
        _callbackClose = null;

        // A quick load closes the window without telling the battle phase that the battle has
        // ended.
        if (PhaseManager.Instance.CurrentType == PhaseType.Battle && !isForQuickLoad)
            ((Phase_Battle)PhaseManager.Instance.CurrentPhase).SetBattleIsEnd();
        
    }

    /// <summary>
    /// Runs on each phase action while the window is open, but only for the battle phase. Reserved
    /// skills are committed, skills that were selected but not reserved are cancelled, and skills
    /// in other states are left as they are. The doubt widget is then hidden and the battle
    /// playback coroutine starts.
    /// </summary>
    void OnExecuteAction(PhaseType type)
    {
        if (type != PhaseType.Battle)
            return;

        foreach (var refSkill in SkillManager.Instance.BattleSkills)
        {
            switch (refSkill.State)
            {
                case SkillState.RESERVED:
                    refSkill.FirmUpUsing();
                    break;
                case SkillState.SELECTED:
                    refSkill.CancelSelected();
                    break;
            }
        }

        objDoubtVar.SetActive(false);
        StartCoroutine(btWinActionController.StartShowingBattle());
    }

    public void RepositionTokenList()
    {
        // Only thumbs left active by RefreshUITokenObj are laid out.
        List<BattleCharacterThumb> activatedTokenInForest = _uiTokensInMountain.FindAll(x => x.gameObject.activeSelf);
        List<BattleCharacterThumb> activatedTokenInSeaside = _uiTokensInSeaside.FindAll(x => x.gameObject.activeSelf);

        // Both rows use the mountain grid's cell width as the spacing.
        float tokenObjWidth = gridAdvUnits.GetComponent<UIGrid>().cellWidth;

        if ((activatedTokenInForest?.Count ?? 0) > 0)
        {
            // Mountain thumbs fan out to the right at x = width * i. With a width of 80, the third
            // thumb goes to 160.
            for (int i = 0; i < activatedTokenInForest.Count; i++)
                TweenPosition.Begin(activatedTokenInForest[i].gameObject, 0.1f, new Vector3(tokenObjWidth * i, 0, 0));
        }

        if ((activatedTokenInSeaside?.Count ?? 0) > 0)
        {
            // Seaside thumbs fan out to the left, so the third goes to -160 for a width of 80.
            for (int i = 0; i < activatedTokenInSeaside.Count; i++)
                TweenPosition.Begin(activatedTokenInSeaside[i].gameObject, 0.1f, new Vector3(-tokenObjWidth * i, 0, 0));
        }

        ResizeTokenList(CampType.MOUNTAIN, activatedTokenInForest.Count);
        ResizeTokenList(CampType.SEASIDE, activatedTokenInSeaside.Count);
    }

    /// <summary>
    /// Up to 8 tokens, the grid tweens back to full size over 0.15s. With 9 or more, it snaps to
    /// 0.8 * 0.97 = 0.776 and then tweens to 0.8 over 0.1s, which gives a short pop. Counts of
    /// exactly 10 and counts above 10 are handled the same way.
    /// </summary>
    void ResizeTokenList(CampType campType, int tokenCount)
    {
        GameObject targetObj = campType == CampType.MOUNTAIN ? gridAdvUnits : gridPilUnits;
        float maxScale = 0.8f;
        float objWidth = targetObj.GetComponent<UIGrid>().cellWidth;

        if (tokenCount < 9)  // 8명까지 기본 크기로 배치
        {
            TweenScale.Begin(targetObj, 0.15f, new Vector3(1f, 1f, 1f));
            return;
        }

        if (tokenCount <= NUM_OF_TOKEN_OBJS)
        {
            targetObj.transform.localScale = maxScale * Vector3.one * 0.97f;
            TweenScale.Begin(targetObj, 0.1f, new Vector3(maxScale, maxScale, maxScale));
            return;
        }

        // UIToken 수를 초과한 경우

        targetObj.transform.localScale = maxScale * Vector3.one * 0.97f;
        TweenScale.Begin(targetObj, 0.1f, new Vector3(maxScale, maxScale, maxScale));
    }

    /// <summary>
    /// Counts the death on the camp of the unit's Body; a camp other than mountain or seaside is
    /// not counted. The unit is then destroyed.
    /// </summary>
    void OnDiedCharacter(CharacterForBattle btUnit)
    {
        // HP가 0이되어서 죽은 캐릭터 처리 
        switch (btUnit.Body.Camp)
        {
            case CampType.MOUNTAIN:
                _advDeathCount++;
                break;
            case CampType.SEASIDE:
                _pilDeathCount++;
                break;
        }

        btUnit.Destroy();
    }

    void OnBattleWinCharacter()
    {
    }

    // 창 프리팹을 로드하고 생성하여 반환
    static GameObject CreateWindow()
    {
        // Returns null if no UIRoot is in the scene.
        var uiRoot = FindObjectOfType<UIRoot>();
        if (uiRoot == null)
        {
            Debug.Log("Can't find UIRoot");
            return null;
        }

        // The prefab is placed under UIRoot, then its position and scale are reset. It is left
        // inactive so Open controls when it appears.
        GameObject newWindowParent = Instantiate(Resources.Load("Prefabs/UI/BattleWindow"), uiRoot.transform, true) as GameObject;

        newWindowParent.transform.position = Vector3.zero;
        newWindowParent.transform.localScale = Vector3.one;

        newWindowParent.SetActive(false);

        return newWindowParent;
    }

    /// <summary>
    /// Waits delayTime seconds before the score appears.
    /// </summary>
    public void EndBattleSeq(float delayTime)
    {
        StartCoroutine(ShowBattleScore(delayTime));
    }

    IEnumerator ShowBattleScore(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        objAdvUnitCount.SetActive(false);
        objPilUnitCount.SetActive(false);

        // Turns the opening snapshot into the number of ticks that passed during this battle.
        _countSpoils = InnManagerOnStage.Instance.BlackMarketEventCon.CurTickCount - _countSpoils;

        tempBattleScore.gameObject.SetActive(true);
        // Passes survivors and starting counts for each camp. For example, 6 mountain units with 2
        // deaths pass 4 and 6.
        tempBattleScore.Init(_advCountBeforeBattle - _advDeathCount, _advCountBeforeBattle,
                             _pilCountBeforeBattle - _pilDeathCount, _pilCountBeforeBattle, _countSpoils);                                     
        
        if (BattleManager.Instance.WinnerCamp != CampType.NONE)
            SoundManager.Instance.PlaySoundByName("sfx_battle_finish", 0f);

        // The end button stays hidden while a game-over popup is shown. Breakaway is checked
        // before max doubt, so only one popup opens.
        bool isBlockedByGameOverPopup = false;
        if (BattleManager.Instance.IsGameOver_BreakAway)
        {
            GameOverPopup.Instance.ShowWhenBreakaway();
            isBlockedByGameOverPopup = true;
        }
        else if (BattleManager.Instance.IsGameOver_MaxDoubt)
        {
            GameOverPopup.Instance.ShowWhenMaxDoubt();
            isBlockedByGameOverPopup = true;
        }

        // If a story event runs before the end, the button decision waits for the dialogue to
        // close. At that point it only checks whether the game-over popup is open.
        if (InnEventManager.Instance.CheckEvent_BeforeEndBattleOnStory())
        {
            DialoguePortraitPopup.Instance.dialogueCloseAction += () =>
            {
                if (!GameOverPopup.Instance.IsOpened)
                    endBattleButton.gameObject.SetActive(true);
            };
        }
        else if (!isBlockedByGameOverPopup)
            endBattleButton.gameObject.SetActive(true);

        // Note the argument order: seaside deaths come first, then mountain deaths.
        InnManagerOnStage.Instance.CountUnitDeath(_pilDeathCount, _advDeathCount);
        objAdvUnitCount.transform.localScale = objPilUnitCount.transform.localScale = Vector3.one;        
    }

    public void ActivateSelectingCampButtons(BattleSkill refSkill)
    {
        // A null skill or a unit-targeted skill leaves every camp button hidden and turns select
        // mode off.
        if (refSkill == null)
        {
            Debug.Log("Error - RefBattleSkill is null");
            DeactivateSelectingCampBtns();
            return;
        }

        if (refSkill.TargetType == BSkillTargetType.UNIT)
        {
            Debug.Log("Not Valid BTargetType");
            DeactivateSelectingCampBtns();
            return;
        }

        // Both strings use NGUI color tags: each [RRGGBB] tag starts a color and [-] ends it.
        // Brown is used for the prefix and red or blue for the doubt change.
        string strForDoubtPenalty = "[" + ColorUtility.ToHtmlStringRGB(UIColor.Brown) + "]"
                                    + Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_PREFIX") + " "
                                    + "[" + ColorUtility.ToHtmlStringRGB(UIColor.DarkRed) + "]"
                                    + Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_POST_DOUBT_INC") + "[-]";

        string strForDoubtPleasure = "[" + ColorUtility.ToHtmlStringRGB(UIColor.Brown) + "]"
                                    + Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_PREFIX") + " "
                                    + "[" + ColorUtility.ToHtmlStringRGB(UIColor.DarkBlue) + "]"
                                    + Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_POST_DOUBT_DEC") + "[-]";
        
        switch (refSkill.TargetType)
        {
            case BSkillTargetType.CAMP:     
                
                textDoubtAlertForest.text = refSkill.IsFriendly ? strForDoubtPleasure : strForDoubtPenalty;
                textDoubtAlertSeaside.text = refSkill.IsFriendly ? strForDoubtPleasure : strForDoubtPenalty;
                textDoubtAlertAll.text = "";

                bool isAdvBtnActivated, isPilBtnActivated;
                // With a friendly camp set by direct support, a friendly skill enables only that
                // camp's button and a hostile skill enables only the other camp's. With no
                // friendly camp, both buttons are enabled. Both camp buttons are shown either way;
                // disabled ones are just not clickable.
                if (BattleManager.Instance.FriendlyCampByDirectSupport == CampType.MOUNTAIN)
                {
                    isAdvBtnActivated = refSkill.IsFriendly ? true : false;
                    isPilBtnActivated = refSkill.IsFriendly ? false : true;
                }
                else if (BattleManager.Instance.FriendlyCampByDirectSupport == CampType.SEASIDE)
                {
                    isAdvBtnActivated = refSkill.IsFriendly ? false : true;
                    isPilBtnActivated = refSkill.IsFriendly ? true : false;
                }
                else
                {
                    isAdvBtnActivated = true;
                    isPilBtnActivated = true;
                }
                
                btnSelectingAdv.isEnabled = isAdvBtnActivated;
                btnSelectingPil.isEnabled = isPilBtnActivated;

                btnSelectingAdv.gameObject.SetActive(true);
                btnSelectingPil.gameObject.SetActive(true);
                btnSelectingAll.isEnabled = false;
                btnSelectingAll.gameObject.SetActive(false);
                break;
            // A skill that targets everyone shows only the all button, with no alert text.
            case BSkillTargetType.ALL:
                textDoubtAlertForest.text = "";
                textDoubtAlertSeaside.text = "";
                textDoubtAlertAll.text = "";
                
                btnSelectingAdv.isEnabled = false;
                btnSelectingAdv.gameObject.SetActive(false);
                btnSelectingPil.isEnabled = false;
                btnSelectingPil.gameObject.SetActive(false);
                btnSelectingAll.isEnabled = true;
                btnSelectingAll.gameObject.SetActive(true);
                break;
        }

        // Select mode is turned on for every target type that gets past the earlier checks,
        // including types the switch does not handle.
        isSelectCampMode = true;
    }

    public void DeactivateSelectingCampBtns()
    {
        btnSelectingAdv.isEnabled = false;
        btnSelectingPil.isEnabled = false;
        btnSelectingAll.isEnabled = false;
        btnSelectingAdv.gameObject.SetActive(false);
        btnSelectingPil.gameObject.SetActive(false);
        btnSelectingAll.gameObject.SetActive(false);

        textDoubtAlertForest.text = "";
        textDoubtAlertSeaside.text = "";
        textDoubtAlertAll.text = "";

        isSelectCampMode = false;
    }

    public void ClickToSelectCampMouForReservingSkill()
    {
        // Clicks are ignored while a skill setup is running. Otherwise the skill is reserved for
        // the mountain camp and the skill cards are redrawn.
        if (BattleManager.Instance.IsInSkillSetupProgress)
            return;

        SkillManager.Instance.ReserveBattleInnSkill(CampType.MOUNTAIN);
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }

    public void ClickToSelectCampSeaForReservingSkill()
    {
        if (BattleManager.Instance.IsInSkillSetupProgress)
            return;

        SkillManager.Instance.ReserveBattleInnSkill(CampType.SEASIDE);
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }

    public void ClickToSelectCampAllForReservingSkill()
    {
        if (BattleManager.Instance.IsInSkillSetupProgress)
            return;

        // The all button reserves the skill with INN as its camp. ReflectBattleVar later treats
        // INN as both camps.
        SkillManager.Instance.ReserveBattleInnSkill(CampType.INN);
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }

    void CreateBattleCharactersInAllCamp()
    {
        foreach (var unit in CharacterManager.Instance.GetBattleReadyCharacters) 
        {
            // Each ready character is prepared before its battle copy is built.
            unit.BattleReady();

            var newUnit = CharacterCreator.CreateUIBattleCharacter(unit, backgroundSkeletone.transform);

            // Mirrors the row index onto the battle map: fixPosX = |row - rowCount + 1|. With 4
            // rows, row 0 maps to 3 and row 3 maps to 0.
            var fixPosX = Mathf.Abs(unit.TilePosition.row - StageTileConfig.Instance.numOfTilesPerRow.Length + 1);
            var refTile = battleTileMap.GetTile(unit.Camp, new TileIndex(fixPosX, unit.TilePosition.lane));
            newUnit.transform.localPosition = refTile.transform.localPosition;
            // Unit size follows the tile scale; a tile scaled 0.8 gives a scale of 40.
            newUnit.transform.localScale = Vector3.one * 50f * refTile.transform.localScale.x;

            // Only units created here subscribe to OnBattleWin.
            newUnit.OnDied += OnDiedCharacter;
            newUnit.OnBattleWin += OnBattleWinCharacter;

            BattleManager.Instance.AddCharacter(newUnit);
        }
    }
    /// <summary>
    /// Builds the NPCs each battle skill would summon. They are registered with BattleManager and
    /// with the skill, then hidden, so the skill decides when they appear. Every skill places its
    /// NPCs by index in the odd layout table, starting from row 0.
    /// </summary>
    void CreateBattleCharactersBySkill()
    {
        foreach (var skill in SkillManager.Instance.BattleSkills)
        {
            var (refUName, refCreateNum) = skill.FindNPCInfoForCreateBTCharacter();
            // Skills that summon no one return a null name or a count of zero or less and are
            // skipped. InitTargets only runs for skills that do summon.
            if (refUName == null || refCreateNum <= 0)
                continue;

            skill.InitTargets();
            
            for (int i = 0; i < refCreateNum; i++)
            {
                var refCharData = TableDataManager.Instance.FindCharacterData(refUName);
                // A missing table entry skips only that copy; the loop continues.
                if (refCharData == null)
                {
                    Debug.LogWarning("Warning - Failed To Find Character Data");
                    continue;
                }

                var newUnit = CharacterCreator.CreateUIBattleCharacter(refCharData, backgroundSkeletone.transform, i);
                newUnit.SetRefSkillUName(skill.UName);
                newUnit.transform.localPosition = new Vector3(_posForOddNumNPC[i, 0], _posForOddNumNPC[i, 1], 0);
                newUnit.transform.localScale = Vector3.one * 50f * 1f;

                newUnit.OnDied += OnDiedCharacter;

                BattleManager.Instance.AddCharacter(newUnit);
                skill.AddTargets(newUnit);
                newUnit.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 스킬을 통해 추가된 케릭터 생성 (군병, 영웅 포함) 최대 5명까지 생성 가능
    /// regex | e.g. refUNames = "ChestnutU01_Gen" or refUNames = "ChestnutU01_Gen;ChestnutU01_Gen2"
    /// </summary>
    /// <param name="refUNames"></param>
    public void CreateBattleObject(string refUNames)
    {
        if (string.IsNullOrEmpty(refUNames))
            return;

        // Names are split on DIConstants.SeparatorChar. Lists of 2 or 4 names use the even table,
        // and lists of 1, 3 or 5 use the odd table. Longer lists are ignored entirely, so 3 names
        // take odd rows 0 to 2.
        string[] uNames_temp = refUNames.Split(DIConstants.SeparatorChar);
        bool isEvenNumOfBtChar = (uNames_temp.Length % 2 == 0);

        if (isEvenNumOfBtChar && uNames_temp.Length > 4)
            return;

        if (!isEvenNumOfBtChar && uNames_temp.Length > 5)
            return;
        

        for (int i = 0; i < uNames_temp.Length; i++)
        {
            var refCharData = TableDataManager.Instance.FindCharacterData(uNames_temp[i]);
            if (refCharData == null)
            {
                Debug.LogWarning("Warning - Failed To Find Character Data");
                // An unknown name stops the loop; characters created earlier in the list stay
                // registered.
                return;
            }
            var newUnit = CharacterCreator.CreateUIBattleCharacter(refCharData, backgroundSkeletone.transform, 0);

            int xPos, yPos;
            if (isEvenNumOfBtChar)
            {
                xPos = _posForEvenNumNPC[i, 0];
                yPos = _posForEvenNumNPC[i, 1];
            }
            else
            {
                xPos = _posForOddNumNPC[i, 0];
                yPos = _posForOddNumNPC[i, 1];
            }            

            // Mirrors seaside characters across the centre, so an x of 105 becomes -105.
            if (refCharData.camp == CampType.SEASIDE)
                xPos = xPos * -1;
            
            newUnit.transform.localPosition = new Vector3(xPos, yPos, 0);            
            newUnit.transform.localScale = Vector3.one * 50f * 1f;
            newUnit.OnDied += OnDiedCharacter;
            BattleManager.Instance.AddCharacter(newUnit);
        }
    }

    /// <summary>
    /// Sums MaxHP and CurCombatPower per camp over every registered character, including hidden
    /// skill NPCs.
    /// </summary>
    public void ReflectBattleVar()
    {
        ModifyTextAndAnimation(_labHpVarFore, BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.MOUNTAIN).Sum(x => x.MaxHP).ToString());
        ModifyTextAndAnimation(_labHpVarSea, BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.SEASIDE).Sum(x => x.MaxHP).ToString());
        ModifyTextAndAnimation(_labPowerVarFore, BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.MOUNTAIN).Sum(x => x.CurCombatPower).ToString());
        ModifyTextAndAnimation(_labPowerVarSea, BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.SEASIDE).Sum(x => x.CurCombatPower).ToString());
        
        // 현재 예약된 '전투 스킬'에 대한 예상 결과를 표시        
        if (SkillManager.Instance.BattleSkills.Exists(x => x.State == SkillState.RESERVED))
        {
            var refSkill = SkillManager.Instance.BattleSkills.Find(x => x.State == SkillState.RESERVED);
            
            switch (refSkill.RelatedCamp) 
            {
                case CampType.MOUNTAIN:
                    expectedResult_Seaside.Hide();
                    expectedResult_Mountain.SetExpectedResult(CampType.MOUNTAIN, refSkill.GroupID);
                    break;
                case CampType.SEASIDE:
                    expectedResult_Seaside.SetExpectedResult(CampType.SEASIDE, refSkill.GroupID);                    
                    expectedResult_Mountain.Hide();
                    break;
                case CampType.INN:
                    expectedResult_Mountain.SetExpectedResult(CampType.MOUNTAIN, refSkill.GroupID);
                    expectedResult_Seaside.SetExpectedResult(CampType.SEASIDE, refSkill.GroupID);
                    break;
                default:
                    Debug.Log("No RelatedCamp By BattleSkill - Hide UI");
                    expectedResult_Seaside.Hide();
                    expectedResult_Mountain.Hide();
                    break;
            }
        }
        else
        {
            // With no reserved skill, both sides show their baseline result, group 0.
            expectedResult_Seaside.SetExpectedResult(CampType.SEASIDE, 0);
            expectedResult_Mountain.SetExpectedResult(CampType.MOUNTAIN, 0);
        }
    }

    /// <summary>
    /// Removes one character from the camp totals by parsing the current label text, so the labels
    /// must hold plain integers as ReflectBattleVar writes them. Every camp other than mountain
    /// goes to the seaside labels. For example, a forest HP of 120 minus a character with MaxHP 30
    /// shows 90.
    /// </summary>
    public void UpdateUIBattleVarForSeq(string refBattleID)
    {
        if (refBattleID == "")
            return;

        CharacterForBattle btCahracter = BattleManager.Instance.AllBTCharacters.Find(x => x.BattleID == refBattleID);
        if (btCahracter == null)
        {
            Debug.Log("Failed to find btCharacter - " + refBattleID);
            return;
        }

        int hpSub = btCahracter.MaxHP;
        int fightSub = btCahracter.CurCombatPower;

        if (btCahracter.Camp == CampType.MOUNTAIN)
        {
            ModifyTextAndAnimation(_labHpVarFore, (int.Parse(_labHpVarFore.text) - hpSub).ToString());
            ModifyTextAndAnimation(_labPowerVarFore, (int.Parse(_labPowerVarFore.text) - fightSub).ToString());
        }
        else
        {
            ModifyTextAndAnimation(_labHpVarSea, (int.Parse(_labHpVarSea.text) - hpSub).ToString());
            ModifyTextAndAnimation(_labPowerVarSea, (int.Parse(_labPowerVarSea.text) - fightSub).ToString());
        }
    }

    /// <summary>
    /// Unchanged text is left alone, so the scale tween only replays on a real change, and only if
    /// the label has a TweenScale.
    /// </summary>
    void ModifyTextAndAnimation(UILabel targetLabel, string modText)
    {
        bool isCanModify = false;
        if (modText != targetLabel.text)
            isCanModify = true;

        if (!isCanModify)
            return;

        targetLabel.text = modText;

        TweenScale comTweenScale = targetLabel.gameObject.GetComponent<TweenScale>();
        if (comTweenScale == null)
            return;

        comTweenScale.ResetToBeginning();
        comTweenScale.PlayForward();
    }
   
    /// <summary>
    /// Returns the result of the stage event call and SetReady treats true as a dialogue in
    /// progress. Free mode never starts an event. For listed week codes a failed essential quest is
    /// checked first, and some cases add battle characters through CreateBattleObject before their
    /// event. A listed code with no matching condition returns false. Unlisted codes fall back to
    /// the generic battle-window check.
    /// </summary>
    bool PlayInnEventsOnBattleWindowInit()
    {
        if (StageView.Instance.IsFreeMode)
            return false;

        switch (RecordDataManager.Instance.CurWeekCode)
        {
            case "theme01_stage02":
                return InnEventManager.Instance.ApplyInnEventsOnStage("w02_stage_t1c", null);
            case "theme03_stage01":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t03S01_3") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_05f1", null);

                if (!StageManager.Instance.IsOccuredEvent("w09_stage_02"))
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_02", null);                
                break;
            case "theme04_stage04":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t04s04_3") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w16_stage_03f", null);
                break;
            case "theme05_stage01":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t05s01_2") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w17_stage_02D", null);                
                break;
            case "theme05_stage02":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t05s02_1") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w18_stage_03A", null);
                if (QuestManager.Instance.IsInProgressQuest("goal_t05s02_2"))
                {
                    CreateBattleObject("chestnutU01_Chap");
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w18_stage_03B", null);
                }
                break;
            case "theme05_stage03":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t05s03_1") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w19_stage_03", null);
                if (QuestManager.Instance.IsInProgressQuest("goal_t05s03_2") || QuestManager.Instance.IsInProgressQuest("goal_t05s03_5"))
                {
                    CreateBattleObject("chestnutR02_Chap");
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w19_stage_19", null);
                }
                break;
            case "theme05_stage04":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t05s04_1") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w20_stage_03", null);
                if (QuestManager.Instance.IsInProgressQuest("goal_t05s04_3"))
                {
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w20_stage_09", null);
                }
                break;
            case "theme07_stage04":
                if (QuestManager.Instance.IsInProgressQuest("goal_t07s04_5"))
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w28_stage_03B1", null);
                break;
            case "theme08_stage03":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t08s03_2") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w31_stage_06_QF", null);
                break;
            case "theme08_stage04":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t08s04_2") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w32_stage_05_QF", null);
                break;
            case "theme10_stage01":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t10s01_2") ?? false)                    
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w37_stage_01_QF", null);
                break;
            case "theme11_stage02":
                Debug.Log("theme11_stage02 - 체버 체류 도중에 전투 발생으로 인한 게임오버 하드코딩?");
                break;
            default:
                return InnEventManager.Instance.CheckEvent_OnBattleWindowInit();
        }
        return false;
    }

    bool CheckInnEventBeforeEndBattle()
    {
        // Same check that ShowBattleScore makes before showing the end button.
        return InnEventManager.Instance.CheckEvent_BeforeEndBattleOnStory();
    }
}
