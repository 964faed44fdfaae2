/*
 * One Wispie help shop entry. SetShopItem fills it from an item record: hidden records deactivate
 * the entry, and visible ones take the name, description, icon and staff icon of the move skill
 * whose UID matches. The stored index identifies the item when ClickToBuy asks the stage manager
 * to buy it. A successful buy closes the popup and plays a sound. The _Doubt, _Exchange and _Staff
 * helpers fill the effect value and sub text for the other entry kinds.
 */
using TMPro;

using UnityEngine;

public class UIWispiesHelpItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelType;

    [SerializeField]
    private UIButton _btnBuy;

    [SerializeField]
    private UILabel _labelCost;

    [SerializeField]
    private TextMeshProUGUI _labelSubText;

    [SerializeField]
    private UISprite _imgCamp;

    [SerializeField]
    private UISprite _imgTitleBg;

    [SerializeField]
    private UISprite _imgStaff;

    [SerializeField]
    private UISprite _imgEffect;

    [SerializeField]
    private UILabel _labelEffectValue;

    [SerializeField]
    private UITable _tableContent;

    private int _nIndex;

    private string _tooltipDesc;

    public void SetShopItem(FmWispieItemInfo shopItemData, int nIndex)
    {
        // The cost label is hidden for every entry, hidden or not.
        _labelCost.gameObject.SetActive(false);
        _imgCamp.spriteName = DICommonResourceNames.GetSpriteCampIconName(CampType.INN);
        _imgTitleBg.spriteName = DICommonResourceNames.GetSpriteHpnCardTitleBgName(CampType.INN);
        if (shopItemData.isHidden)
        {
            _labelType.text = "";
            base.gameObject.SetActive(false);
            _tooltipDesc = "";
        }
        else
        {
            // Assumes a move skill with this UID exists. Find returns null when there is none, and
            // the next line would then throw.
            MoveSkill moveSkill = SkillManager.Instance.MoveSkills.Find((MoveSkill x) => x.UID == shopItemData.itemUid);
            _labelType.text = moveSkill.L10N_Name;
            _tooltipDesc = moveSkill.L10N_Desc;
            base.gameObject.SetActive(true);
            // The icon sprite name is the skill's card icon name with "_normal" appended.
            _imgEffect.spriteName = moveSkill.CardImgIcon + "_normal";
            int staffType = (int)CommonMethods.ConvertCostTypeToWorkerType(moveSkill.CostType);
            _imgStaff.spriteName = DICommonResourceNames.GetSpriteCommonIconName_WorkerType(staffType);
            _labelEffectValue.text = "";
            _labelSubText.text = "";
        }
        _nIndex = nIndex;
        // Reposition runs after the text changes, so the layout fits the new content.
        _tableContent.Reposition();
    }

    public void ClickToBuy()
    {
        if (FM_StageManager.Instance.TryToBuyWispieHelpItem(_nIndex))
        {
            WispiesHelpPopup.Instance.ClickToNext();
            SoundManager.Instance.PlaySoundByName("sfx_fm_getSkill");
        }
    }

    private void OnHover(bool isHover)
    {
        if (isHover)
        {
            // The tooltip is placed 0.75 units below the entry, with this entry's name and its
            // stored description.
            CommonToolTip.Instance.Show(_labelType.text, _tooltipDesc, base.transform.position + new Vector3(0f, -0.75f, 0f));
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    private string GetItemTitle(byte itemType)
    {
        switch (itemType)
        {
            // Type codes 1, 2 and 3 map to the doubt, exchange and worker titles. Any other code
            // gives "-".
            case 1:
                return Localization.Get("STRSYS_UI_FM_WISPIESHOP_DOUBT_TITLE");
            case 2:
                return Localization.Get("STRSYS_UI_FM_WISPIESHOP_EXCHANGE_TITLE");
            case 3:
                return Localization.Get("STRSYS_UI_FM_WISPIESHOP_WORKER_TITLE");
            default:
                return "-";
        }
    }

    private void SetWHelpItemInfos_Doubt(int refValue, CampType camp)
    {
        // Index 1 is used for MOUNTAIN and 0 for any other camp.
        int iconIndex = ((camp == CampType.MOUNTAIN) ? 1 : 0);
        _imgStaff.spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[iconIndex];
        _labelEffectValue.text = $"-{refValue}";
        string doubtTag = ((camp == CampType.MOUNTAIN) ? "[DOUBT_M]" : "[DOUBT_S]");
        CampStatOnStage campStatOnStage = ((camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea);
        // The camp tag and the current/maximum doubt of that camp pass through ReplaceToRichText,
        // which turns them into display text.
        _labelSubText.text = UITextReplacer.ReplaceToRichText($"{doubtTag} {campStatOnStage.CurDoubt}/{campStatOnStage.MaxDoubt}");
    }

    private void SetWHelpItemInfos_Exchange(int exchangeGold)
    {
        _imgStaff.spriteName = DICommonResourceNames.SpriteName_GoldIncreaseIcon;
        _labelEffectValue.text = $"+{exchangeGold}";
        string goldGoalText = "";
        foreach (Quest drawedQuestItem in QuestManager.Instance.DrawedQuestItems)
        {
            // Only the first drawn quest whose name contains "goal_fm_gold" is shown. With none,
            // the sub text becomes empty.
            if (drawedQuestItem.UName.Contains("goal_fm_gold"))
            {
                goldGoalText = UITextReplacer.ReplaceToRichText(drawedQuestItem.L10N_Title + " : [GOLD] " + drawedQuestItem.StrProgressInfo);
                break;
            }
        }
        _labelSubText.text = goldGoalText;
    }

    private void SetWHelpItemInfos_Staff(int staffType, int ap)
    {
        _imgStaff.spriteName = DICommonResourceNames.GetSpriteCommonIconName_WorkerType(staffType);
        _labelEffectValue.text = $"▲{ap}";
        int curAP = 0;
        // Shows the current AP of the first worker of that type, or 0 if there is none.
        Worker worker = WorkerManager.Instance.Workers.Find((Worker x) => (int)x.WorkerType == staffType);
        if (worker != null)
        {
            curAP = worker.CurAP;
        }
        _labelSubText.text = UITextReplacer.ReplaceToRichText($"{DICommonResourceNames.GetStringRichText_WorkerType(staffType)} {curAP}");
    }
}
