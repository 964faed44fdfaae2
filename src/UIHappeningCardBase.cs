/*
 * Fills one happening card's UI from either a live HappeningCase or a static HappeningCaseData
 * plus a camp type. Both SetHpnCaseInfo overloads run the same pipeline through the shared private
 * helpers. The title is shrunk to fit a width. The description is parsed and spread over pooled
 * plain-text and quote labels, and the illustration is either an atlas sprite or a background
 * sprite with a Spine character. Camp ribbon and flag sprites are then set. Only the live-case
 * overload shows a visitor thumbnail and the coped title and effect.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.U2D;

public class UIHappeningCardBase : MonoBehaviour
{
    /// <summary>
    /// Title label, shrunk by CommonMethods.ShrinkLabelScaleByWidth using _titleMaxWidth and
    /// _titleFontSize.
    /// </summary>
    [SerializeField] private protected UILabel _textTitle;
    [SerializeField] private protected int _titleMaxWidth = 680;
    [SerializeField] private protected int _titleFontSize = 48;
    /// <summary>
    /// Pooled labels for the plain description segments; segments beyond this array's length are
    /// dropped.
    /// </summary>
    [SerializeField] private protected UILabel[] _textDescs;
    [SerializeField] private protected UILabel[] _textDescQuotes = null;
    /// <summary>
    /// Indexed in parallel with _textDescQuotes, so it must be at least as long as that array.
    /// </summary>
    [SerializeField] private protected UILabel[] _textDescQuoteOpeningChar = null;
    [SerializeField] private protected UITable _descTable;
    [SerializeField] private protected UIScrollView _descScrollview;
    [SerializeField] private protected UISprite campFlagImg;
    [SerializeField] private protected UISprite titleRibbonImg;
    [SerializeField] private protected SpriteRenderer _cardIllustSprite;
    [SerializeField] private protected UICharacterThumb uiCharacterThumb;
    [SerializeField] private protected UILabel _textCopedTitle;
    [SerializeField] private protected UIHappeningEffectGroup _uiHpnEffectGroup;
    /// <summary>
    /// Selects which description is parsed: the notice text when true, the decision text when
    /// false.
    /// </summary>
    [SerializeField] private protected bool _isNoticeDesc;
    [SerializeField] private protected SpriteAtlas _atlasHpn;
    [SerializeField] private protected SkeletonAnimation _spineCharacter;

    /// <summary>
    /// Description setup must finish before _descTable.Reposition, because the table lays out only
    /// the labels SetDescriptionWithQuote just activated.
    /// </summary>
    public void SetHpnCaseInfo(HappeningCase refHpnCase)
    {
        _textTitle.text = refHpnCase.L10N_Title;

        CommonMethods.ShrinkLabelScaleByWidth(_textTitle, _titleMaxWidth, _titleFontSize);

        UIQuoteParser.QuoteParseResult parsed = new();
        if (_isNoticeDesc)
        {
            parsed = UIQuoteParser.Parse(refHpnCase.L10N_NoticeDesc);
        }
        else
        {
            parsed = UIQuoteParser.Parse(refHpnCase.L10N_DecisionDesc);
        }
        SetDescriptionWithQuote(parsed.ReplacedText, parsed.Quotes, parsed.OpeningChar);
        _descTable.Reposition();

        if (refHpnCase.IsUnitHpn)
        {
            SetHpnCardBgImagesForUniqueHpn(refHpnCase);
        }
        else
        {
            SetHpnCardIllustImage(refHpnCase.IllustImg);
        }

        if (refHpnCase.NeedVisitor)
        {
            // The thumbnail is filled before it is shown.
            uiCharacterThumb.SetCharacterThumbnail(refHpnCase.UnitSpawnID);
            uiCharacterThumb.gameObject.SetActive(true);
        }
        else
        {
            uiCharacterThumb.gameObject.SetActive(false);
        }

        // No default branch, so other camp types keep whatever ribbon and flag sprites the card
        // already had.
        switch (refHpnCase.MainCampType)
        {
            case CampType.MOUNTAIN:
                titleRibbonImg.spriteName = "hpncard_titlebg_forest";
                campFlagImg.spriteName = "camp_icon_2";

                break;
            case CampType.SEASIDE:
                titleRibbonImg.spriteName = "hpncard_titlebg_seaside";
                campFlagImg.spriteName = "camp_icon_1";

                break;
            case CampType.INN:
                titleRibbonImg.spriteName = "hpncard_titlebg_inn";
                campFlagImg.spriteName = "camp_icon_inn";

                break;
        }

        // 수락된 사건은 수락 타이틀 표기 해준다.
        if (refHpnCase.State == HpnCaseState.COPED)
        {
            HappeningItem doneCopedItem = refHpnCase.CurProgressingItem;
            // _textCopedTitle is optional on some card prefabs, so a missing label skips both the
            // title and the effect.
            if (doneCopedItem != null && _textCopedTitle != null)
            {
                _textCopedTitle.gameObject.SetActive(true);

                _textCopedTitle.text = doneCopedItem.L10N_ButtonTitle;

                // The flag is true only when the progressing item is the same object as
                // CurDoneCopedItem.
                _uiHpnEffectGroup.SetHappeningEffect(doneCopedItem, doneCopedItem == refHpnCase.CurDoneCopedItem);
            }
        }
        else
        {
            // 수락한 상태가 아니면 수락 택스트는 꺼준다.
            if (_textCopedTitle != null)
            {
                _textCopedTitle.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the Spine character so a reused card does not keep a unique character from an earlier
    /// case.
    /// </summary>
    private protected void SetHpnCardIllustImage(string spriteName)
    {
        Sprite hpnSprite = _atlasHpn.GetSprite(spriteName);
        _cardIllustSprite.sprite = hpnSprite;

        _spineCharacter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unique cases use a facility-related background sprite and overlay the Spine character named
    /// in the table data for this case's UName.
    /// </summary>
    private protected void SetHpnCardBgImagesForUniqueHpn(HappeningCase refHpnCase)
    {
        Sprite hpnSprite = _atlasHpn.GetSprite(refHpnCase.HpnCardBgImgRelatedFacil);
        _cardIllustSprite.sprite = hpnSprite;

        HappeningCaseData happeningCaseData = TableDataManager.Instance.FindHappeningCaseData(refHpnCase.UName);

        SetSpineData(happeningCaseData.spineFileName, happeningCaseData.spineAniName);
    }

    /// <summary>
    /// initialSkinName is set before Initialize so the rebuild uses it. If the asset fails to load,
    /// the method returns before touching the Spine object, which keeps its previous active state
    /// and asset.
    /// </summary>
    private protected void SetSpineData(string spineFileName, string spineAniName)
    {
        _spineCharacter.initialSkinName = "default";

        SkeletonDataAsset skeletonData = SpineLoader.LoadSkeletonDataAssetByName(spineFileName);
        if (skeletonData == null)
        {
            return;
        }
        _spineCharacter.skeletonDataAsset = skeletonData;
        _spineCharacter.Initialize(true);
        _spineCharacter.gameObject.SetActive(true);

        // Initialize is run a second time after AnimationName is set, so the rebuilt skeleton
        // starts from that animation.
        _spineCharacter.AnimationName = spineAniName;
        _spineCharacter.Initialize(true);
    }

    /// <summary>
    /// Every label is cleared and hidden first, and a label is shown again only if it receives
    /// non-empty text. This keeps text from a previous case off the card. Empty input returns
    /// early, leaving every label hidden and the scroll view not reset.
    /// </summary>
    private protected void SetDescriptionWithQuote(string replacedText, List<string> quotes, char openingChar)
    {
        foreach (var textDesc in _textDescs)
        {
            textDesc.text = string.Empty;
            textDesc.gameObject.SetActive(false);
        }

        foreach (var textDescQuote in _textDescQuotes)
        {
            textDescQuote.text = string.Empty;
            textDescQuote.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(replacedText))
        {
            return;
        }

        // The text is split on the quote marker. For example, "A[QUOTE]B" gives ["A","B"], and
        // "[QUOTE]B" gives ["","B"], which takes the branch below.
        var splitedReplacedText = replacedText.Split(new string[] { "[QUOTE]" }, System.StringSplitOptions.None);
        // Both branches make the same assignments to separate label arrays and differ only in the
        // order of the two loops.
        if (splitedReplacedText[0] == string.Empty)
        {
            for (var i = 0; i < _textDescQuotes.Length; ++i)
            {
                // Quotes past quotes.Count leave the remaining quote labels empty, so they stay
                // hidden.
                if (i >= quotes.Count)
                {
                    break;
                }
                _textDescQuotes[i].text = quotes[i];
                _textDescQuoteOpeningChar[i].text = openingChar.ToString();
                _textDescQuotes[i].name = string.Format("{0}_textDescQuote", i);
            }

            int count = 0;
            for (int i = 0; i < splitedReplacedText.Length; ++i)
            {
                if (count < _textDescs.Length)
                {
                    // Empty segments are skipped without using a label, so count can lag the split
                    // index.
                    if (splitedReplacedText[i] == string.Empty)
                    {
                        continue;
                    }

                    _textDescs[count].text = splitedReplacedText[i];
                    // The name uses the split index i, not count. In "[QUOTE]B", _textDescs[0] is
                    // named "1_textDesc".
                    _textDescs[count].name = string.Format("{0}_textDesc", i);

                    ++count;
                }
            }
        }
        else
        {
            int count = 0;
            for (int i = 0; i < splitedReplacedText.Length; ++i)
            {
                if (count < _textDescs.Length)
                {
                    if (splitedReplacedText[i] == string.Empty)
                    {
                        continue;
                    }

                    _textDescs[count].text = splitedReplacedText[i];
                    _textDescs[count].name = string.Format("{0}_textDesc", i);

                    ++count;
                }
            }

            for (var i = 0; i < _textDescQuotes.Length; ++i)
            {
                if (i >= quotes.Count)
                {
                    break;
                }
                _textDescQuotes[i].text = quotes[i];
                _textDescQuoteOpeningChar[i].text = openingChar.ToString();
                _textDescQuotes[i].name = string.Format("{0}_textDescQuote", i);
            }
        }
        
        // The opening-char labels are never cleared or toggled here; only their text is
        // overwritten.
        foreach (var textDesc in _textDescs)
        {
            if (textDesc.text != string.Empty)
            {
                textDesc.gameObject.SetActive(true);
            }
        }

        foreach (var textDescQuote in _textDescQuotes)
        {
            if (textDescQuote.text != string.Empty)
            {
                textDescQuote.gameObject.SetActive(true);
            }
        }

        // The scroll view is optional and is reset only after the labels change.
        if (_descScrollview != null)
        {
            _descScrollview.ResetPosition();
        }
    }

    /// <summary>
    /// Preview overload driven by table data. It never shows a visitor thumbnail or coped state,
    /// and the camp comes from the caller.
    /// </summary>
    public void SetHpnCaseInfo(HappeningCaseData refHpnCase, CampType tempCamp)
    {
        _textTitle.text = refHpnCase.L10N_Title;

        CommonMethods.ShrinkLabelScaleByWidth(_textTitle, _titleMaxWidth, _titleFontSize);

        UIQuoteParser.QuoteParseResult parsed = new();
        if (_isNoticeDesc)
        {
            parsed = UIQuoteParser.Parse(refHpnCase.strNotice);
        }
        else
        {
            parsed = UIQuoteParser.Parse(refHpnCase.L10N_DescisionDesc);
        }
        SetDescriptionWithQuote(parsed.ReplacedText, parsed.Quotes, parsed.OpeningChar);
        _descTable.Reposition();

        if (refHpnCase.hpnType == HpnCaseType.U_ADV)
        {
            // The name is cut at the first "-", and then as many leading characters as "hpnA_" has
            // are dropped without checking the prefix. For example, "hpnA_xyz-01" becomes "xyz".
            string hpnBGName = DIHpnABgForDebug.GetHpnBgByUniqueChar(refHpnCase.uName.Split("-")[0].Substring(("hpnA_").Length));
            Sprite hpnSprite = _atlasHpn.GetSprite(hpnBGName);
            _cardIllustSprite.sprite = hpnSprite;

            SetSpineData(refHpnCase.spineFileName, refHpnCase.spineAniName);
        }
        else
        {
            SetHpnCardIllustImage(refHpnCase.illustImg);
        }

        uiCharacterThumb.gameObject.SetActive(false);

        switch (tempCamp)
        {
            case CampType.MOUNTAIN:
                titleRibbonImg.spriteName = "hpncard_titlebg_forest";
                campFlagImg.spriteName = "camp_icon_2";

                break;
            case CampType.SEASIDE:
                titleRibbonImg.spriteName = "hpncard_titlebg_seaside";
                campFlagImg.spriteName = "camp_icon_1";

                break;
            case CampType.INN:
                titleRibbonImg.spriteName = "hpncard_titlebg_inn";
                campFlagImg.spriteName = "camp_icon_inn";

                break;
        }
    }
}
