using UnityEngine;

/// <summary>
/// The header shared by the lobby menus: the menu's title, the three token counts and the inn's
/// three ability levels, all read from the lobby's inn status.
/// </summary>
public class UILobbyMenuHeader : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelTitle;
    /// <summary>
    /// Token counts: 0 seaside, 1 mountain, 2 special (all camps).
    /// </summary>
    [SerializeField]
    private UILabel[] _labelTokens;
    /// <summary>
    /// Ability slots: 0 operation, 1 service, 2 food.
    /// </summary>
    [SerializeField]
    private UIStatusExp[] _expItems;

    public void ShowMenuHeader(string title)
    {
        _labelTitle.text = title;
        gameObject.SetActive(true);
        UpdateTokenAndAllInnExpUI();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateTokenNumbers()
    {
        InnStatusInLobby innStatus = LobbyManager.Instance.InnStatus;
        if (innStatus == null)
            return;

        SetTokenLabel(0, innStatus.CurTokenSea);
        SetTokenLabel(1, innStatus.CurTokenMou);
        SetTokenLabel(2, innStatus.CurTokenAll);
    }

    public void UpdateTokenAndAllInnExpUI()
    {
        UpdateTokenNumbers();
        UpdateInnExpUI(AbilityType.OPERATION);
        UpdateInnExpUI(AbilityType.SERVICE);
        UpdateInnExpUI(AbilityType.FOOD);
    }

    /// <summary>
    /// Abilities other than operation, service and food are ignored.
    /// </summary>
    public void UpdateInnExpUI(AbilityType abilityType)
    {
        InnStatusInLobby innStatus = LobbyManager.Instance.InnStatus;
        if (innStatus == null)
            return;

        int index;
        string expName;
        switch (abilityType)
        {
            case AbilityType.OPERATION:
                index = 0;
                expName = Localization.Get("STRSYS_UI_TERM_ABIL_OPER");
                break;
            case AbilityType.SERVICE:
                index = 1;
                expName = Localization.Get("STRSYS_UI_TERM_ABIL_SERV");
                break;
            case AbilityType.FOOD:
                index = 2;
                expName = Localization.Get("STRSYS_UI_TERM_ABIL_FOOD");
                break;
            default:
                return;
        }

        // A header without this slot shows no ability.
        if (index >= _expItems.Length)
            return;

        (int curLV, int curLVExp, int leftExp) = innStatus.GetCurAbilInfosForUI(abilityType);
        _expItems[index].SetExpValue(curLVExp, leftExp, curLV, expName, DICommonResourceNames.ExpIconName[index]);
    }

    private void SetTokenLabel(int index, int value)
    {
        if (index < _labelTokens.Length)
            _labelTokens[index].text = value.ToString();
    }
}
