/*
 * Fills a quest card's widgets from either a live Quest or a QuestData record. Each frame, it also
 * shows or hides the description's drag handle and scrolls it with a gamepad. Both SetQuestInfo
 * overloads set the title, illustration, condition text, camp flag and grade the same way. Only
 * the Quest overload also resets the description scroll, sets the check mark, dims finished
 * conditions and shows or hides the effect group. Update does nothing until _descScrollview is
 * assigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.U2D;

//기본 퀘스트 카드 UI
public class UIQuestCardBase : MonoBehaviour
{
    [SerializeField] protected UILabel _textTitle;
    [SerializeField] protected UILabel _textGrade;
    [SerializeField] protected UILabel _textDesc;
    [SerializeField] protected UIScrollView _descScrollview;
    [SerializeField] protected UIDragScrollView _dragScrollview;
    [SerializeField] protected TMP_Text _textDescSuccess;
    [SerializeField] protected UILabel _textDescFailed;
    [SerializeField] protected UISprite campFlagImg;
    [SerializeField] protected UISprite cardBgImg;
    [SerializeField] SpriteRenderer _cardIllustSprite;
    [SerializeField] protected UISprite _imgCheckMarkBg;
    [SerializeField] protected UISprite _imgCheckMark;
    [SerializeField] UIHappeningEffectGroup uiEffectGroup;
    /// <summary>
    /// Width limit and font size handed to CommonMethods.ShrinkLabelScaleByWidth for the title
    /// label.
    /// </summary>
    [SerializeField] private protected int _titleMaxWidth = 560;
    [SerializeField] private protected int _titleFontSize = 48;

    [SerializeField]
    SpriteAtlas _atlasQuest;

    public void SetQuestInfo(Quest refQuest)
    {
        _textTitle.text = refQuest.L10N_Title;
        // Called after the title text is set, so it is given the new title; the QuestData overload
        // repeats the same two steps.
        CommonMethods.ShrinkLabelScaleByWidth(_textTitle, _titleMaxWidth, _titleFontSize);
        _textDesc.text = refQuest.L10N_Desc;

        // A drag amount of 0,0 puts the description back at its start, so a card shown again for
        // another quest doesn't open scrolled down.
        if(_descScrollview != null)
            _descScrollview.SetDragAmount(0f, 0f, false);

        // Assumes IllustImg names a sprite in the quest atlas. The sprite is replaced with
        // whatever the atlas returns for that name.
        Sprite spr = _atlasQuest.GetSprite(refQuest.IllustImg);
        _cardIllustSprite.sprite = spr;

        if (_textDescSuccess != null)
        {
            // The text is set first because the check mark's height comes from its
            // preferredHeight. The y value fontSize * (preferredHeight / fontSize - 1) reduces to
            // preferredHeight - fontSize: text 90 high at font size 30 puts the mark at y = 60,
            // while its x is kept.
            _textDescSuccess.text = UITextReplacer.ReplaceToRichText(refQuest.L10N_DescSuccess, false);
            //체크마크 위치 초기화
            _imgCheckMarkBg.transform.localPosition =
            new Vector3(_imgCheckMarkBg.transform.localPosition.x, _textDescSuccess.fontSize * ((_textDescSuccess.preferredHeight / _textDescSuccess.fontSize) - 1), 0);
        }

        campFlagImg.spriteName = DICommonResourceNames.GetSpriteCampIconName(refQuest.Camp);

        // Grades other than these two leave the background and grade label unchanged.
        switch (refQuest.QuestGrade)
        {
            case QuestGrade.OPTIONAL :
                cardBgImg.spriteName = "questcard_bg_optional";
                _textGrade.text = Localization.Get("STRSYS_UI_QUESTCARD_GRADE_OPTIONAL");
                break;

            case QuestGrade.ESSENTIAL :
                cardBgImg.spriteName = "questcard_bg_important";
                _textGrade.text = Localization.Get("STRSYS_UI_QUESTCARD_GRADE_ESSENTIAL");
                break;

        }

        // A finished quest shows the check mark only if it succeeded, and its condition is dimmed
        // to 0.3 alpha either way. Any other state hides the mark and restores full alpha, so a
        // card showing another quest doesn't keep the old look.
        if (refQuest.State == QuestState.DONE)
        {
            if (refQuest.IsSuccess)
                _imgCheckMark.gameObject.SetActive(true);
            else
                _imgCheckMark.gameObject.SetActive(false);

            // This is skipped when _textDescSuccess is null, as in the block above.
            if (_textDescSuccess != null)
                _textDescSuccess.alpha = 0.3f;
        }
        else
        {
            _imgCheckMark.gameObject.SetActive(false);
            if (_textDescSuccess != null)
                _textDescSuccess.alpha = 1;
        }

        // The rewards group is shown whenever the SUCCESS reward array exists, because FindAll
        // returns an empty array rather than null.
        if (refQuest.GetRewardsInfo(QuestDoneType.SUCCESS) != null &&
            System.Array.FindAll(refQuest.GetRewardsInfo(QuestDoneType.SUCCESS), x => x != null) != null) //성공기준
        {
            uiEffectGroup.SetQuestReward(refQuest);
            uiEffectGroup.gameObject.SetActive(true);
        }
        else
        {
            uiEffectGroup.HideAllEffectIcons();
            uiEffectGroup.gameObject.SetActive(false);
        }
    }

    public void SetQuestInfo(QuestData refQuestData)
    {
        _textTitle.text = refQuestData.L10N_Title;
        CommonMethods.ShrinkLabelScaleByWidth(_textTitle, _titleMaxWidth, _titleFontSize);
        _textDesc.text = refQuestData.L10N_Desc;

        Sprite spr = _atlasQuest.GetSprite(refQuestData.illustImg);
        _cardIllustSprite.sprite = spr;

        if (_textDescSuccess != null)
        {
            // Unlike the Quest overload, strCondition is a localization key, looked up with
            // Localization.Get before rich-text replacement.
            _textDescSuccess.text = UITextReplacer.ReplaceToRichText(Localization.Get(refQuestData.strCondition), false);
            //체크마크 위치 초기화
            _imgCheckMarkBg.transform.localPosition =
            new Vector3(_imgCheckMarkBg.transform.localPosition.x, _textDescSuccess.fontSize * ((_textDescSuccess.preferredHeight / _textDescSuccess.fontSize) - 1), 0);
        }

        campFlagImg.spriteName = DICommonResourceNames.GetSpriteCampIconName(refQuestData.campType);

        switch (refQuestData.questGrade)
        {
            case QuestGrade.OPTIONAL:
                cardBgImg.spriteName = "questcard_bg_optional";
                _textGrade.text = Localization.Get("STRSYS_UI_QUESTCARD_GRADE_OPTIONAL");
                break;

            case QuestGrade.ESSENTIAL:
                cardBgImg.spriteName = "questcard_bg_important";
                _textGrade.text = Localization.Get("STRSYS_UI_QUESTCARD_GRADE_ESSENTIAL");
                break;

        }

        // This overload never shows or hides the effect group. It also leaves the check mark, the
        // condition alpha and the description scroll as an earlier call set them.
        uiEffectGroup.SetQuestReward(refQuestData);
    }

    /// <summary>
    /// The drag handle is shown only when the description overflows vertically. With a gamepad, the
    /// UI/Pan stick scrolls it by 0.05 per frame times the stick's deflection.
    /// </summary>
    private void Update()
    {
        if (_descScrollview == null) return;
        if (_descScrollview.shouldMoveVertically == true)
        {
            _dragScrollview.gameObject.SetActive(true);
            // Without a gamepad the handle still shows; only the stick scrolling is skipped.
            if (Managers.Instance.IsCurrentDeviceGamepad == false) { return; }

            // The UI map's Pan action is looked up by name every frame, and only its vertical axis
            // is used. Because the step is per frame, a full push moves 3.0 per second at 60
            // frames.
            var thumbStick = Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").ReadValue<Vector2>();
            if (thumbStick.y != 0)
                _descScrollview.Scroll(thumbStick.y * 0.05f);
        }
        else
        {
            _dragScrollview.gameObject.SetActive(false);
        }
    }
}
