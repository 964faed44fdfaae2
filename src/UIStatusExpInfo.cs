/*
 * Routes ability experience updates to one of three UIStatusExp items: OPERATION to 0, SERVICE to
 * 1 and FOOD to 2; other types are ignored. The same index picks the sprite from
 * DICommonResourceNames.ExpIconName.
 */
using TMPro;
using UnityEngine;

public class UIStatusExpInfo : MonoBehaviour
{
    [SerializeField]
    private UIStatusExp[] expItems;

    private bool _isFirstFameUpdateWhenStageInit = true;

    public void SetExpInfos()
    {
        for (int i = 0; i < expItems.Length; ++i)
        {
        }  
    }

    public void Init()
    {
        SetExpInfos();
    }

    public void SetExpInfo(AbilityType abilityType, int abilityLv, int abilityExp, int abilityMaxExpOnThisLevel)
    {
        int abilityExpItemIndex;
        string iconName;
        // The localized term stored in iconName is passed as the tooltip name. The sprite comes
        // from ExpIconName instead.
        switch (abilityType)
        {
            case AbilityType.OPERATION:
                abilityExpItemIndex = 0;
                iconName = Localization.Get("STRSYS_UI_TERM_ABIL_OPER");
                break;
            case AbilityType.SERVICE:
                abilityExpItemIndex = 1;
                iconName = Localization.Get("STRSYS_UI_TERM_ABIL_SERV");
                break;
            case AbilityType.FOOD:
                abilityExpItemIndex = 2;
                iconName = Localization.Get("STRSYS_UI_TERM_ABIL_FOOD");
                break;
            default: return;
        }

        expItems[abilityExpItemIndex].SetExpValue(abilityExp, abilityMaxExpOnThisLevel, abilityLv,
            iconName, DICommonResourceNames.ExpIconName[abilityExpItemIndex]);
    }
}
