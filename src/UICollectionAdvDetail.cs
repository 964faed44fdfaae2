/*
 * Shows the detail panel for one adventurer in the collection: name, title, grade ribbon, stars,
 * an optional backer image, a Spine portrait and the personality story slots. Show uses the play
 * records and so also shows favor and visit/death/battle counts. ShowOnlyPersonalStory serves the
 * total-collection viewer, hides those parts and derives the story unlock step from a PsUnlockLV.
 * Both hide the portrait first and then load it in the SetSpineData coroutine, unless the
 * character is a stranger. GetTheirSideStory fills the story slots and resets the scroll view.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using static Define;
using static EnumDefine;

public class UICollectionAdvDetail : MonoBehaviour
{
    [SerializeField] private UILabel labelName;
    [SerializeField] private UILabel labelTitle;
    [SerializeField] private UILabel labelGrade;
    [SerializeField] private UISprite imgGradeRibbon;
    [SerializeField] private UISprite _imgBackerName;
    [SerializeField] private SkeletonAnimation spineCharacter;

    [SerializeField] private CharacterInfoStorySlot[] charStorySlots;
    [SerializeField] private UITable tableStoryslots;
    [SerializeField] private UIScrollView _storyScrollview;
    [SerializeField] private UICharacterGradeStars _gradeStars;
    [SerializeField] private UICharacterFavorScore _favorScore;

    [SerializeField] private UILabel[] labelRecords;
    [SerializeField] private GameObject objRecords;

    
    private bool isActive = false;

    /// <summary>
    /// Returns after only a log when either the table data or the record for the name is missing,
    /// so the panel keeps its previous content in that case.
    /// </summary>
    public void Show(string characterUName, bool isStranger = false)
    {
        CharacterRecordData refRecordData = RecordDataManager.Instance.Characters.Find(x => x.UName == characterUName);
        CharacterData characterData = TableDataManager.Instance.FindCharacterData(characterUName);

        if (characterData == null)
        {
            Debug.Log(characterUName + " might be a wrong name.");
            return;
        }

        if (refRecordData == null)
        {
            Debug.Log(characterUName + " is not in RecordData");
            return;
        }

        // A stranger shows the stranger string for both name and title, and no portrait is loaded.
        labelName.text = isStranger ? Localization.Get("unit_common_stranger0Name") : Localization.Get(characterData.StrName);
        labelTitle.text = isStranger ? Localization.Get("unit_common_stranger0Name") : Localization.Get(characterData.StrTitle);
        SetGradeUI(characterData.grade);

        // The portrait is hidden before the coroutine starts, so the previous character's portrait
        // does not show while the new one loads.
        isActive = false;
        spineCharacter.gameObject.SetActive(false);

        if(!isStranger) StartCoroutine(SetSpineData(characterData));
        _gradeStars.SetCharacterGrade(characterData.grade);
        _favorScore.SetFavorScore(refRecordData);
        SetRecordInfo(refRecordData);

        // Special Mark(공방 이미지)
        if (characterData.backerNameImg != "" && characterData.backerNameImg != null)
        {
            _imgBackerName.spriteName = characterData.backerNameImg;
            _imgBackerName.gameObject.SetActive(true);
        }
        else
        {
            _imgBackerName.gameObject.SetActive(false);
        }

        // The record's UnlockPsStep sets how many personality slots are revealed.
        GetTheirSideStory(characterData, refRecordData.UnlockPsStep);
    }

    public void ShowOnlyPersonalStory(string characterUName, PsUnlockLV refUnlockLV)
    {
        CharacterData characterData = TableDataManager.Instance.FindCharacterData(characterUName); 
        if (characterData == null)
        {
            Debug.Log(characterUName + " might be a wrong name.");
            return;
        }
        
        // Only NOSPAWN_TOTALCOLLECTION counts as a stranger here; other levels show the real name
        // and portrait.
        bool isStranger = refUnlockLV == PsUnlockLV.NOSPAWN_TOTALCOLLECTION; 
        labelName.text = isStranger ? Localization.Get("unit_common_stranger0Name") : Localization.Get(characterData.StrName);
        labelTitle.text = isStranger ? Localization.Get("unit_common_stranger0Name") : Localization.Get(characterData.StrTitle);
        SetGradeUI(characterData.grade);

        isActive = false;
        spineCharacter.gameObject.SetActive(false);

        if(!isStranger) StartCoroutine(SetSpineData(characterData));
        _gradeStars.SetCharacterGrade(characterData.grade);
        
        // 토탈 컬렉션 뷰어 모드에서는, 친밀도의 점수 정보가 기본값으로 설정되므로 표시하지 않게 합니다.
        _favorScore.gameObject.SetActive(false);
        HideRecordInfo();

        // Special Mark(공방 이미지)
        if (characterData.backerNameImg != "" && characterData.backerNameImg != null)
        {
            _imgBackerName.spriteName = characterData.backerNameImg;
            _imgBackerName.gameObject.SetActive(true);
        }
        else
        {
            _imgBackerName.gameObject.SetActive(false);
        }

        // The unlock level's numeric value is used directly as the count of revealed slots.
        GetTheirSideStory(characterData, (sbyte)refUnlockLV);
    }
    
    /// <summary>
    /// Waits 0.05 s, loads the skeleton named in the data, shows it with the front idle animation,
    /// then applies the skin and places the portrait vertically.
    /// </summary>
    private IEnumerator SetSpineData(CharacterData data)
    {
        yield return new WaitForSeconds(0.05f);

        spineCharacter.initialSkinName = "default";

        SkeletonDataAsset skeleton = SpineLoader.LoadSkeletonDataAssetByName(data.spineName);
        spineCharacter.skeletonDataAsset = skeleton;

        spineCharacter.Update(0);
        spineCharacter.Initialize(true);

        spineCharacter.gameObject.SetActive(true);
        isActive = true;

        spineCharacter.AnimationName = "idle_front";

        // 스킨 세팅
        if (data.grade == CharacterGrade.NORMAL)
        {
            _ = spineCharacter.Skeleton;

            spineCharacter.initialSkinName = "01";
        }
        else if (data.skinID == 0)
        {
            spineCharacter.initialSkinName = "default";
        }
        else
        {
            spineCharacter.initialSkinName = string.Format("{0:D2}", data.skinID);
        }

        // Initialized again so that the chosen skin takes effect.
        spineCharacter.Initialize(true);

        // 높이 조정
        float width;
        float height;
        float x;
        float y;

        float[] setupPose = null;

        spineCharacter.skeleton.GetBounds(out x, out y, out width, out height, ref setupPose);

        Rect bounds = new Rect(x, y, width, height);

        // The skeleton height is capped at 5 before scaling by 50: a height of 3.2 gives y = 450 −
        // 160 = 290, and a height of 7 gives 450 − 250 = 200.
        spineCharacter.transform.localPosition = new Vector3(spineCharacter.transform.localPosition.x, 450f - (bounds.height > 5f ? 5f : bounds.height) * 50, 0);


    }

    private void GetTheirSideStory(CharacterData baseData, sbyte unlockStep)
    {
        
        // Characters marked isHidePersonal or graded below RARE in enum order leave the slots
        // untouched.
        if (baseData.isHidePersonal) return;

        if ((int)baseData.grade < (int)CharacterGrade.RARE)
            return;

        string[] personalityStrKeys = { baseData.strPersonality1, baseData.strPersonality2, baseData.strPersonality3 };

        // Slots below unlockStep show their personality text; with unlockStep 1, slot 0 is shown
        // and slots 1 and 2 stay locked.
        for (var i = 0; i < 3; i++)
        {
            if (i < unlockStep)
            {
                charStorySlots[i].SetText(Localization.Get(personalityStrKeys[i]), CharacterPersonalityState.NORMAL);
            }
            else
            {
                // The third slot of a RARE character uses the LOCKED_WITH_FIRSTPOS look instead of
                // plain LOCKED.
                charStorySlots[i].SetText("", (i == 2 && baseData.grade == CharacterGrade.RARE) ? CharacterPersonalityState.LOCKED_WITH_FIRSTPOS : CharacterPersonalityState.LOCKED);
            }
        }

        tableStoryslots.Reposition();

        if (_storyScrollview != null)
        {
            _storyScrollview.ResetPosition();
            StartCoroutine(UpdateStoryScrollBar());
        }
    }
    
    private IEnumerator UpdateStoryScrollBar()
    {
        // Scrollbars and position are refreshed after a 0.1 s wait, following the table reposition
        // and scroll reset.
        yield return new WaitForSeconds(0.1f);
        
        _storyScrollview.UpdateScrollbars();
        _storyScrollview.UpdatePosition();
    }
    
    /// <param name="refRecordData">모험가 각각에 대한 당신의 방문, 생존, 전투 기록 정보를 참조할 객체 (RecordDataManager를 통해 받아와야 함)</param>
    private void SetRecordInfo(CharacterRecordData refRecordData)
    {
        // The three labels show visits, total deaths (battle plus non-battle) and battles; for
        // example, 2 battle deaths and 1 other death show "3", and a zero shows "-".
        int[] _recordCounts = { refRecordData.VisitCount, refRecordData.Death_Battle + refRecordData.Death_ExceptBattle, refRecordData.BattleCount };

        for (int i = 0; i < 3; i++)
        {
            labelRecords[i].text = (_recordCounts[i] == 0) ? "-" : $"{_recordCounts[i]}";
        }
    }
    
    private void HideRecordInfo()
    {
        // 방문 기록/친밀도 정보 테이블 숨김 - 토탈 컬렉션 뷰어 모드는 캐릭터 별 마스터 기록이 없으며, 칭호 해금 데이터로부터 필요한 정보를 대체하여 대입하기 때문.
        objRecords.SetActive(false);
    }


    /// <summary>
    /// STORY reuses the unique ribbon sprite with its own label; any grade not listed leaves the
    /// ribbon and label unchanged.
    /// </summary>
    private void SetGradeUI(CharacterGrade grade)
    {
        switch (grade)
        {
            case CharacterGrade.NORMAL:
                imgGradeRibbon.spriteName = "ui_collection_char_grade_normal";
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_NORMAL");
                break;
            case CharacterGrade.RARE:
                imgGradeRibbon.spriteName = "ui_collection_char_grade_rare";
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_RARE");
                break;
            case CharacterGrade.UNIQUE:
                imgGradeRibbon.spriteName = "ui_collection_char_grade_unique";
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_UNIQUE");
                break;
            case CharacterGrade.STORY:
                Debug.Log("##### Need To Add Img Grade Ribbon For STORY");
                imgGradeRibbon.spriteName = "ui_collection_char_grade_unique";
                labelGrade.text = Localization.Get("STRSYS_UI_TERM_GRADE_STORY");
                break;
        }
    }
}
