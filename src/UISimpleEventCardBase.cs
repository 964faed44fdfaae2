/*
 * Fills a simple-event card from a SimpleEventItem: a localized positive or negative title, the
 * description, camp flag and background, a frame sprite picked by sign, and the anise outline,
 * border effect and happening effects.
 */
using UnityEngine;
using TMPro;

public class UISimpleEventCardBase : MonoBehaviour
{
    [SerializeField] protected UILabel _textTitle;
    [SerializeField] protected UILabel _textDesc;

    [SerializeField] protected UISprite _campFlagImg;
    [SerializeField] protected UISprite _cardBgImg;
    [SerializeField] protected UISprite _cardFrameImg;

    [SerializeField] protected UISprite _cardOutlineImgAnise;
    [SerializeField] protected GameObject _vfxAniseBorder;

    [SerializeField] UIHappeningEffectGroup _uiEffectGroup;

    public void SetCardInfo(SimpleEventItem refSe)
    {
        // Anise events use frame sprites with an "_anise" suffix, as in
        // "simpleevent_card_frame_positive_anise".
        string colorVar = refSe.IsAnise == true ? "_anise" : "";
        _cardOutlineImgAnise.gameObject.SetActive(refSe.IsAnise);

        string title = refSe.IsPositive == true ? "STRSYS_UI_SE_TITLE_POSITIVE" : "STRSYS_UI_SE_TITLE_NEGATIVE";
        _textTitle.text = Localization.Get(title);
        _textDesc.text = refSe.L10N_Desc;

        // Only MOUNTAIN, SEASIDE and INN set sprites; any other camp leaves the flag and
        // background as they were.
        switch (refSe.CampType)
        {
            case CampType.MOUNTAIN:
                _campFlagImg.spriteName = "camp_icon_2";
                _cardBgImg.spriteName = "simpleevent_card_bg_mou";
                break;

            case CampType.SEASIDE:
                _campFlagImg.spriteName = "camp_icon_1";
                _cardBgImg.spriteName = "simpleevent_card_bg_sea";
                break;

            case CampType.INN:
                _campFlagImg.spriteName = "camp_icon_inn";
                _cardBgImg.spriteName = "simpleevent_card_bg_inn";
                break;
        }

        if (refSe.IsPositive == true)
        {
            _cardFrameImg.spriteName = "simpleevent_card_frame_positive" + colorVar;
        }
        else
        {
            _cardFrameImg.spriteName = "simpleevent_card_frame_negative" + colorVar;
        }

        // Effects are filled before the group is shown.
        _uiEffectGroup.SetHappeningEffect(refSe, true);
        _uiEffectGroup.gameObject.SetActive(true);

        _vfxAniseBorder.SetActive(refSe.IsAnise);
    }
}
