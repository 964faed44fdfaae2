/*
 * Shows a single popup card that describes one CharacterInStage near a given point, and hides it
 * on the next UI click or cancel. Show fills in the labels, camp visuals, grade, side-story slots
 * and favourite facility. It then picks the staying group or the stats group from the character's
 * state and positions the card. The Spine preview loads in a coroutine that sets isActive only
 * after a short delay. OnAnyKey ignores input until isActive is true, and Hide clears both the
 * active object and isActive.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

public class CharacterInfoToolTip : MonoBehaviour
{
    /// <summary>
    /// Fixed pool of icon slots filled by SetEffectIcons. Effects beyond its count are not shown,
    /// and slots with no effect are reset to an empty state.
    /// </summary>
    [SerializeField]
    private List<SkillEffectIcon> effectIcons = new List<SkillEffectIcon>();

    /// <summary>
    /// Backing field of Instance. It stays null until the first Instance access instantiates the
    /// prefab.
    /// </summary>
    private static CharacterInfoToolTip _instance;

    /// <summary>
    /// Vertical offset added to every Y value returned by CalculateTooltipPosition.
    /// </summary>
    private const float CardMargin = -40f;

    // 이름
    [SerializeField]
    private UILabel labelName;
    
    // 호칭
    [SerializeField]
    private UILabel labelTitle;

    [SerializeField]
    private UILabel labelGrade;

    // 이동력
    [SerializeField]
    private UILabel labelSpeed;

    // 이동력 보정치
    [SerializeField]
    private UILabel labelSpeedVariValue;

    // 전투력
    [SerializeField]
    private UILabel labelCombatPower;

    // 체력
    [SerializeField]
    private UILabel labelToken;
    
    // 길드 이름
    [SerializeField] 
    private UILabel labelGuildName;
    
    // 호감도 시설
    [SerializeField]
    private GameObject objFavorFacilForHpn;
    
    // 호감도 아이콘
    [SerializeField]
    private UISprite imgFavoriteFacilIcon;
    
    // 호감도 시설 명칭
    [SerializeField]
    private UILabel favoriteTileName;

    [SerializeField]
    private UISprite imgGradeRibbon;

    // 길드 문양 이미지
    [SerializeField]
    private UI2DSprite imgCampPattern;
    
    // Sea side camp = 0 / Mountain camp = 1
    [SerializeField]
    private Material[] matCampTiling;

    // 명성 선호도
    [FormerlySerializedAs("lpreferFameIcons")]
    [FormerlySerializedAs("preferFameStars")]
    [FormerlySerializedAs("value4Stars")]
    [SerializeField]
    private UIGrid gridPreferFameIcons;
    
    [FormerlySerializedAs("value4")] [SerializeField]
    private UISprite[] preferFameIcons;
    
    [SerializeField]
    private SkeletonAnimation spineCharacter;

    // 길드 문양
    [SerializeField]
    private UISprite imgCampEmblem;
    
    // 명칭 배경
    [SerializeField]
    private UISprite imgCampRibbonBg;
    
    // 비밀 이야기 UI
    [SerializeField]
    private UISprite imgCampBgBack;

    [SerializeField]
    private UITable tableSideStory; 
    
    // 미궁 캐릭터 인디케이터
    [SerializeField]
    private CharacterHUDIndicator charHudIndicator;

    [SerializeField]
    private GameObject tooltipRoot;
    
    // 스킬 이펙트 그리드
    [SerializeField]
    private UIGrid skillEffectGrid;

    // MoreInfo 버튼
    [SerializeField]
    private UIButton btnMore;
    
    [SerializeField] 
    private UIButton cardBg;

    // MAIN_STATS, SUB_STATS, BUFF_DEBUFF_STATS
    [SerializeField]
    private GameObject[] infoGroups;

    // 거점 캐릭터용
    [SerializeField]
    private CharacterInfoStaying _charStayingInfo;
    
    /// <summary>
    /// SetTheirSideStory writes indexes 0 to 2, so this array needs at least three slots.
    /// </summary>
    [SerializeField]
    private CharacterInfoStorySlot[] charStorySlots;

    [SerializeField] private UICharacterGradeStars _gradeStars;
    [SerializeField] private UICharacterFavorScore _favorScore;
    
    // 퀘스트 툴팁 - 표시 자체가 아이콘 SupFx로 표시됨
    [SerializeField] private UIShowToolip _refQuestTooltip;

    /// <summary>
    /// Loads the tooltip prefab from Resources on first access, parents it under PopupLayer at unit
    /// scale and caches its component. A destroyed instance compares equal to null under Unity's
    /// overloaded operator, so the next access creates a new one.
    /// </summary>
    public static CharacterInfoToolTip Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject instanceObj = Instantiate(Resources.Load("Prefabs/UI/ToolTips/CharacterInfoToolTip"),
                    Vector3.zero, Quaternion.identity) as GameObject;

                instanceObj.transform.SetParent(PopupLayer.Instance.transform);
                instanceObj.transform.localScale = Vector3.one;
                _instance = instanceObj.GetComponent<CharacterInfoToolTip>();
            }

            return _instance;
        }
    }

    public bool IsActive => isActive;

    /// <summary>
    /// Becomes true only at the end of SetSpineData and false in Hide. It gates OnAnyKey.
    /// </summary>
    private bool isActive = false;
    private int _curState;

    /// <summary>
    /// Keeps the freshly instantiated card hidden until Show activates it.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Init()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Character last passed to Show. SetEffectIcons and SetTheirSideStory read this field rather
    /// than a parameter.
    /// </summary>
    private CharacterInStage _refCharacter;
    
    public void Show(CharacterInStage refCharacter, Vector3 refPos)
    {
        // Leaves the card untouched while the dialogue portrait popup reports it has not ended.
        if (!DialoguePortraitPopup.Instance.isEnd)
            return;
            
        // Activation must come before StartCoroutine below, because Unity cannot start a coroutine
        // on an inactive object.
        gameObject.SetActive(true);

        // Assigned before SetTheirSideStory and SetEffectIcons run, since both read it.
        _refCharacter = refCharacter;

        labelName.text = refCharacter.CharName;
        labelTitle.text = refCharacter.CharTitle;
        
        SetCampInfos(refCharacter.Camp);
        SetGradeInfos(refCharacter.Grade);
        // Runs before positioning because CalculateTooltipPosition checks whether the side-story
        // background is active and uses its height.
        SetTheirSideStory();
        
        SetFavorFacilInfos(refCharacter.FavorFacilTypeForHpn);

        imgCampEmblem.gameObject.SetActive(false);  // 길드 문양이 안 나오는 버그를 임시로 해결
        imgCampEmblem.gameObject.SetActive(true);
        
        // Tooltip 내용 덮어씌움 
        if (imgCampEmblem.TryGetComponent(out UIShowToolip emblemTooltip))
        {
            // Any camp other than SEASIDE takes the mountain text here, in the guild name and in
            // the tiling material below. SetCampInfos differs: it has a separate default colour.
            emblemTooltip.tooltipDesc = Localization.Get(refCharacter.Camp == CampType.SEASIDE
                ? "STRSYS_UI_TERM_CAMP_SEASIDE"
                : "STRSYS_UI_TERM_CAMP_MOUNTAIN");
        }

        labelGuildName.text = Localization.Get(refCharacter.Camp == CampType.SEASIDE
            ? "STRSYS_UI_COLLECTION_ADV_CAMP_SEA"
            : "STRSYS_UI_COLLECTION_ADV_CAMP_MOU");

        // matCampTiling needs at least two entries.
        imgCampPattern.material = matCampTiling[refCharacter.Camp == CampType.SEASIDE ? 0 : 1];

        // Stays hidden until SetSpineData has loaded and initialised the new skeleton.
        spineCharacter.gameObject.SetActive(false);
        StartCoroutine(SetSpineData(refCharacter));

        // Staying characters show the sub-stats group filled by CharacterInfoStaying. Others show
        // the main stats, and the card is raised 140 units.
        if (refCharacter.State == CharStateInStage.Staying)
        {
            infoGroups[(int) InfoGroupType.MAIN_STATS].SetActive(false);
            infoGroups[(int) InfoGroupType.SUB_STATS].SetActive(true);

            ReflectCharacterInfoStaying(refCharacter);
            tooltipRoot.transform.localPosition = CalculateTooltipPosition(refPos);
        }
        else
        {
            infoGroups[(int) InfoGroupType.MAIN_STATS].SetActive(true);
            infoGroups[(int) InfoGroupType.SUB_STATS].SetActive(false);
            
            ReflectCharacterInfoStats(refCharacter);
            // Example: with no side story and a clamped Y of 100, the card lands at -40 + 100 +
            // 140 = 200.
            tooltipRoot.transform.localPosition = CalculateTooltipPosition(refPos) + new Vector3(0, 140, 0);
        }
        
        _gradeStars.SetCharacterGrade(refCharacter.Grade);
        _favorScore.SetFavorScore(refCharacter);
        SetEffectIcons();
    }

    // 캐릭터 스킬 아이콘 배치
    private void SetEffectIcons()
    {
        // Only effects with a non-empty icon name are kept, and they fill slots in list order.
        // With 2 such effects and 5 slots, slots 0 and 1 show them and slots 2 to 4 are reset with
        // null, NORMAL and -1 turns.
        List<SupportEffect> fxs = _refCharacter.ActionController.SupFXsOnUnit.FindAll(x => x.ImgIcon != "" && x.ImgIcon != null);
        
        for (int i = 0; i < effectIcons.Count; i++)
        {
            if (fxs.Count > i)
            {
                SupportEffect refSupFx = fxs[i];
                effectIcons[i].SetEffectState(refSupFx, refSupFx.State, refSupFx.RemainedTurn);
            }
            else
            {
                effectIcons[i].SetEffectState(null, SupFxState.NORMAL, -1);
            }
        }
        
        skillEffectGrid.Reposition();
    }

    private void TempShowDebugLogAboutQuestAndSupFX(CharacterInStage refCharacter)
    {
    }

    /// <summary>
    /// Colours the title outline per camp, using brown for any other value. The ribbon and emblem
    /// sprites take the forest and "2" variants for every non-seaside camp.
    /// </summary>
    private void SetCampInfos(CampType charCamp)
    {
        switch (charCamp)
        {
            case CampType.MOUNTAIN:
                labelTitle.effectColor = UIColor.CampMountain;
                break;
            case CampType.SEASIDE:
                labelTitle.effectColor = UIColor.CampSeaside;
                break;
            default:
                labelTitle.effectColor = UIColor.Brown;
                break;
        }

        imgCampRibbonBg.spriteName = "hpncard_titlebg_" + (charCamp == CampType.SEASIDE ? "seaside" : "forest");
        imgCampEmblem.spriteName = "stage_campemblem_" + (charCamp == CampType.SEASIDE ? "1" : "2");
    }

    /// <summary>
    /// The raw enum name is written first. The four listed grades overwrite it with localized text
    /// and a ribbon colour; any other grade keeps the raw name and the previous ribbon colour.
    /// </summary>
    private void SetGradeInfos(CharacterGrade charGrade)
    {
        labelGrade.text = charGrade.ToString();

        switch (charGrade)
        {
            case CharacterGrade.NORMAL:
                imgGradeRibbon.color = UIColor.CharNormal;
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_NORMAL");
                break;
            case CharacterGrade.RARE:
                imgGradeRibbon.color = UIColor.CharRare;
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_RARE");
                break;
            case CharacterGrade.UNIQUE:
                imgGradeRibbon.color = UIColor.CharUnique;
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_UNIQUE");
                break;
            case CharacterGrade.STORY:
                imgGradeRibbon.color = UIColor.CharStory;
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_STORY");
                break;
        }
    }

    /// <summary>
    /// Hides the favourite-facility row for ALLROOM and NO_ADVHPN, and when the table has no entry.
    /// Otherwise it shows the icon, with its name prefixed by "icon_", and the localized name.
    /// </summary>
    private void SetFavorFacilInfos(FacilitySubType refFacilSubType)
    {
        // Hpn 전용 GoToFavorite
        if (refFacilSubType == FacilitySubType.ALLROOM || refFacilSubType == FacilitySubType.NO_ADVHPN)
        {
            objFavorFacilForHpn.SetActive(false);
            return;
        }

        
        FacilTileData refData = TableDataManager.Instance.FindFacilTileData(refFacilSubType);

        if (refData == null)
        {
            objFavorFacilForHpn.SetActive(false);
            return;
        }

        imgFavoriteFacilIcon.spriteName = "icon_" + refData.iconImgName;
        favoriteTileName.text = Localization.Get(refData.strName);
        
        objFavorFacilForHpn.SetActive(true);
    }

    private void ReflectCharacterInfoStats(CharacterInStage refCharacter)
    {
        labelSpeed.text = refCharacter.CurMovPower.ToString();

        // Difference between current and base movement. For example, CurMovPower 5 and Speed 3
        // give +2 and a tinted speed label. At 0 the speed stays brown and the modifier label is
        // hidden below.
        int value = refCharacter.CurMovPower - refCharacter.Speed;
        labelSpeedVariValue.text = TextEffect.AddPlusSign(value);

        if (value != 0)
            labelSpeed.color = UIColor.SecondaryDark;
        else
            labelSpeed.color = UIColor.Brown;

        labelCombatPower.text = refCharacter.CurCombatPower.ToString();
        
        if (refCharacter.Speed != refCharacter.CurMovPower)
        {
            labelSpeedVariValue.gameObject.SetActive(true);
        }
        else
        {
            labelSpeedVariValue.gameObject.SetActive(false);
        }
        
        labelToken.text = refCharacter.CurHp.ToString();
        
        // Shown only for characters that want to enter and are not staying, yet it is initialised
        // in both cases.
        charHudIndicator.gameObject.SetActive(refCharacter.WantToEnter && refCharacter.State != CharStateInStage.Staying);
        charHudIndicator.InitIndicator(refCharacter, 100.0f, 56.0f);
        charHudIndicator.GetComponent<UIShowToolip>().tooltipDesc = Localization.Get("STRSYS_UI_TOOLTIP_WANTTOENTER");
        
        // The quest tooltip is written only when the list is non-null and non-empty. Titles are
        // joined by newlines with none trailing, so two quests give "A\nB".
        if (refCharacter.ActionController.MarkedQuestsOnUnit?.Count > 0)
        {
            string tooltipMsg = "";
            for (int i = 0; i < refCharacter.ActionController.MarkedQuestsOnUnit.Count; i++)
            {
                tooltipMsg += refCharacter.ActionController.MarkedQuestsOnUnit[i].L10N_Title;

                if (i < refCharacter.ActionController.MarkedQuestsOnUnit.Count - 1)
                {
                    tooltipMsg += "\n";
                }
            }

            _refQuestTooltip.tooltipDesc = tooltipMsg;
        }
    }

    private void ReflectCharacterInfoStaying(CharacterInStage refCharacter)
    {
        _charStayingInfo.SetStayingInfo(refCharacter);
    }

    /// <summary>
    /// Waits 0.05 s, then loads the skeleton by resource name and initialises it with the "default"
    /// skin so skeleton data exists for the skin lookup. It then chooses the real skin and
    /// initialises again, which applies it.
    /// </summary>
    IEnumerator SetSpineData(CharacterInStage refCharacter)
    {
        yield return new WaitForSeconds(0.05f);

        spineCharacter.initialSkinName = "default";


        SkeletonDataAsset refData = SpineLoader.LoadSkeletonDataAssetByName(refCharacter.ResourceName);
        spineCharacter.skeletonDataAsset = refData;
        spineCharacter.Initialize(true);

        spineCharacter.gameObject.SetActive(true);
        spineCharacter.AnimationName = "walk_front";

        // NORMAL characters fall back to skin "01" when the named skin is missing from the
        // skeleton. Other grades use their skin name unchecked, or "default" when it is empty.
        if (refCharacter.Grade == CharacterGrade.NORMAL)
        {
            if (spineCharacter.Skeleton.Data.FindSkin(refCharacter.SkinName) != null)
                spineCharacter.initialSkinName = refCharacter.SkinName;
            else
            {
                Debug.Log("No Skin Data of " + refCharacter.UName + ", SkinName : " + refCharacter.SkinName);
                spineCharacter.initialSkinName = "01";
            }
        }
        else
        {
            if(!string.IsNullOrEmpty(refCharacter.SkinName))
                spineCharacter.initialSkinName = refCharacter.SkinName;
            else
                spineCharacter.initialSkinName = "default";
        }

        spineCharacter.Initialize(true);

        // Together with the first wait, isActive turns true about 0.45 s after Show, so input
        // before then does not close the card.
        yield return new WaitForSeconds(0.4f);

        isActive = true;
    }

    /// <summary>
    /// Deactivating also stops a running SetSpineData coroutine and, through OnDisable,
    /// unsubscribes the input handlers.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        isActive = false;
    }

    /// <summary>
    /// Returns false and hides the panel for hidden-personal characters, in free mode, or for
    /// grades ordered below RARE. Otherwise slots 0 and 1 show personality text when that story is
    /// unlocked and a locked state when not. Slot 2 is used only for UNIQUE and set to NONE for
    /// other grades.
    /// </summary>
    private bool SetTheirSideStory()
    {
        #region 사이드 스토리 업데이트
        if (_refCharacter.IsHidePersonal || StageView.Instance.IsFreeMode)
        {
            imgCampBgBack.gameObject.SetActive(false);
            return false;
        }

        if (_refCharacter.Grade < CharacterGrade.RARE)
        {
            imgCampBgBack.gameObject.SetActive(false);
            return false;
        }

        CharacterData charData = TableDataManager.Instance.FindCharacterData(_refCharacter.UID);

        // 비밀 이야기 1
        if (_refCharacter.HasUnlockedStory(1))
        {
            charStorySlots[0].SetText(Localization.Get(charData.strPersonality1), CharacterPersonalityState.NORMAL);
        }
        else
        {
            charStorySlots[0].SetText("", CharacterPersonalityState.LOCKED);
        }

        // 비밀 이야기 2
        if (_refCharacter.HasUnlockedStory(2))
        {
            charStorySlots[1].SetText(Localization.Get(charData.strPersonality2), CharacterPersonalityState.NORMAL);
        }
        else
        {
            charStorySlots[1].SetText("", CharacterPersonalityState.LOCKED);
        }

        // 비밀 이야기 3
        if (_refCharacter.Grade == CharacterGrade.UNIQUE)
        {
            if (_refCharacter.HasUnlockedStory(3))
            {
                charStorySlots[2].SetText(Localization.Get(charData.strPersonality3), CharacterPersonalityState.NORMAL);
            }
            else
            {
                charStorySlots[2].SetText("", CharacterPersonalityState.LOCKED);
            }
        }
        else
        {
            charStorySlots[2].SetText("", CharacterPersonalityState.NONE);
        }

        imgCampBgBack.gameObject.SetActive(true);
        tableSideStory.Reposition();
        // Set after Reposition so tableHeight reflects the new slot texts. A table height of 300
        // gives 460, and CalculateTooltipPosition later uses half of it.
        imgCampBgBack.height = (int) tableSideStory.tableHeight + 160;
        return true;
        #endregion
    }

    /// <summary>
    /// Converts the world point into local space and places the card 560 units to the opposite
    /// side, so local x 200 gives -360 and x -100 gives 460. Y is clamped to -360..300 and offset
    /// by CardMargin. When the side-story panel is active, Y ignores the point and becomes -40 plus
    /// half the panel height, so height 460 gives 190.
    /// </summary>
    private Vector3 CalculateTooltipPosition(Vector3 refPos)
    {
        // Determine position
        float newPositionX = 0f;
        float newPositionY = 0f;

        Vector3 relativePos = transform.InverseTransformPoint(refPos);
        
        newPositionX += relativePos.x;
        newPositionY += relativePos.y;

        float cardWidth = 560f;
        
        // Toltip을 왼쪽 or 오른쪽에 표시
        if (relativePos.x > 0)
            newPositionX -= cardWidth;
        else
            newPositionX += cardWidth;
        
        // y값 최대 최소 조절
        if (newPositionY > 300.0f)
            newPositionY = 300.0f;
        else if (newPositionY < -360.0f)
            newPositionY = -360.0f;

        if (imgCampBgBack.gameObject.activeSelf)
        {
            newPositionY = CardMargin + imgCampBgBack.height * 0.5f;
        }
        else
        {
            newPositionY = CardMargin + newPositionY;
        }

        return new Vector3(newPositionX, newPositionY, 0);
    }

    /// <summary>
    /// Subscribes to the UI map's Click and Cancel actions while the card is enabled. OnDisable
    /// removes the same handlers, so each enable adds one subscription.
    /// </summary>
    private void OnEnable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Click").performed += OnAnyKey;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnAnyKey;
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Click").performed -= OnAnyKey;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnAnyKey;
    }

    private void OnAnyKey(InputAction.CallbackContext context)
    {
        if (!isActive)
            return;

        Hide();
    }
}
