/*
 * Fills one detail card for a board tile and lists the happenings that tile can bring. SetCard
 * loads the tile's model prefab under _modelRoot and fills the icons, labels and level text. It
 * keeps the same model when the same resource is asked for again. SetState shows one state object.
 * SetHpnCardsList fills a pool of cards cloned from _refHpnCard under a grid and hides the ones it
 * does not use. The model and the card pool belong to this component and persist across calls, so
 * later calls reuse them instead of rebuilding.
 */
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The tile card of a tile space's detail view: the tile's model, icon, name, text, level step and
/// bonus, its purchase state, and the happenings the tile can bring with their weights.
/// </summary>
public class BoardTileDetailCard : MonoBehaviour
{
    /// <summary>
    /// Parent of the instantiated tile model, which is placed at its local origin at unit scale.
    /// </summary>
    [SerializeField] private Transform _modelRoot;
    [SerializeField] private UISprite _imgIcon;
    [SerializeField] private UISprite _imgType;
    [SerializeField] private UILabel _labelName;
    [SerializeField] private UILabel _labelDesc;
    [SerializeField] private UILabel _labelLevel;
    [SerializeField] private UISprite _imgBonusIcon;
    [SerializeField] private UILabel _labelBonus;
    // One object per state: 0 finished, 1 current (owned), 2 purchasable.
    [SerializeField] private GameObject[] _objStates;

    [SerializeField] private GameObject _objHpnList;
    [SerializeField] private UILabel _labelHpnListTitle;
    [SerializeField] private UIGrid _gridHpnCards;
    /// <summary>
    /// Template cloned for every pooled card; the template itself is never added to the pool.
    /// </summary>
    [SerializeField] private UIHappeningCardBase _refHpnCard;

    [SerializeField] private MMFeedbacks _feedbackExpand;
    [SerializeField] private MMFeedbacks _feedbackCheck;

    /// <summary>
    /// Resource name of _curModel; SetModel compares against it to avoid reloading the same prefab.
    /// </summary>
    private string _curModelResName;
    private GameObject _curModel;
    /// <summary>
    /// Card pool grown by GetHpnCard and never shrunk; cards it does not need are hidden, not
    /// destroyed.
    /// </summary>
    private List<UIHappeningCardBase> _hpnCards = new List<UIHappeningCardBase>();

    /// <summary>
    /// objType is 0 for a room and 1 for a facility. tierAndOj holds the level shown and the level
    /// it goes to; -1 leaves a part out.
    /// </summary>
    public void SetCard(string tileUIName, string modelResName, int objType, string iconName,
        string tileName, string tileDesc, int[] tierAndOj, string bonusIconName, string bonusDiffStat)
    {
        gameObject.SetActive(true);
        // Keeps the current GameObject name when tileUIName is null or empty.
        name = string.IsNullOrEmpty(tileUIName) ? name : tileUIName;

        SetModel(modelResName);

        _imgIcon.spriteName = iconName;
        // Rooms (objType 0) show the capacity sprite; any other objType repeats the tile icon
        // here.
        _imgType.spriteName = objType == 0 ? DICommonResourceNames.SpriteName_CapacityIcon : iconName;
        _labelName.text = tileName ?? "";
        _labelDesc.text = tileDesc ?? "";
        _labelLevel.text = GetLevelText(tierAndOj);

        bool hasBonus = !string.IsNullOrEmpty(bonusDiffStat);
        // The icon needs both bonus text and an icon name, but the label needs only the text; an
        // empty bonusDiffStat hides both.
        _imgBonusIcon.gameObject.SetActive(hasBonus && !string.IsNullOrEmpty(bonusIconName));
        _imgBonusIcon.spriteName = bonusIconName ?? "";
        _labelBonus.gameObject.SetActive(hasBonus);
        _labelBonus.text = bonusDiffStat ?? "";
    }

    public void SetState(int state)
    {
        // Only the object at index state is shown; a state outside the array, such as -1, hides
        // every one of them.
        for (int i = 0; i < _objStates.Length; i++)
            _objStates[i].SetActive(i == state);
    }

    /// <summary>
    /// Shows one card per happening. With weights, each card's share of their sum is shown in
    /// its title as a percentage.
    /// </summary>
    public void SetHpnCardsList(HappeningCaseData[] elements, int[] weights, CampType camp, string tileName)
    {
        _objHpnList.SetActive(true);
        _labelHpnListTitle.text = tileName ?? "";

        // A weight sum of zero or less leaves every title without a percentage.
        int weightSum = 0;
        if (weights != null)
            foreach (int w in weights) weightSum += w;

        int shown = 0;
        for (int i = 0; i < elements.Length; i++)
        {
            // Null elements take no pooled card, but i still advances, so weights[i] stays paired
            // with elements[i].
            if (elements[i] == null)
                continue;

            // shown counts only the non-null elements, so pooled cards are filled from index 0
            // without gaps.
            UIHappeningCardBase card = GetHpnCard(shown++);
            card.SetHpnCaseInfo(elements[i], camp);
            card.gameObject.SetActive(true);

            UILabel weightLabel = card.GetComponentInChildren<UILabel>();
            // Example: weights {1, 3} sum to 4, giving 25% and 75%; {1, 1, 1} rounds 33.3 to 33%
            // each. Cards past the end of a shorter weights array get no percentage. The suffix is
            // added to whatever the first UILabel shows after SetHpnCaseInfo.
            if (weights != null && weightSum > 0 && i < weights.Length && weightLabel != null)
                weightLabel.text = $"{weightLabel.text} ({Mathf.RoundToInt(weights[i] * 100f / weightSum)}%)";
        }

        // Hides pooled cards left over from an earlier, longer list.
        for (int i = shown; i < _hpnCards.Count; i++)
            _hpnCards[i].gameObject.SetActive(false);

        // Runs after the show and hide passes, so the grid is laid out for the final set of cards.
        _gridHpnCards.Reposition();
    }

    public void DisableHpnList()
    {
        // The cards stay in the pool for the next SetHpnCardsList call.
        foreach (var card in _hpnCards)
            card.gameObject.SetActive(false);
        _objHpnList.SetActive(false);
    }

    public void PlayExpandFx()
    {
        _feedbackExpand.PlayFeedbacks();
    }

    public void PlayCheckFx()
    {
        _feedbackCheck.PlayFeedbacks();
    }

    private void SetModel(string modelResName)
    {
        // Skips the reload when the same resource is already shown; after a failed load _curModel
        // is null, so the load is tried again.
        if (_curModelResName == modelResName && _curModel != null)
            return;

        // The old model is removed before anything new is loaded, so an empty or unknown name
        // leaves no model at all.
        if (_curModel != null)
            Destroy(_curModel);
        _curModel = null;
        // The name is recorded even when the load below fails.
        _curModelResName = modelResName;

        if (string.IsNullOrEmpty(modelResName))
            return;

        // The prefab must sit under Resources/Prefabs/InnBoardTiles for the model to appear.
        Object boardTile = Resources.Load("Prefabs/InnBoardTiles/" + modelResName);
        if (boardTile == null)
        {
            Debug.Log("'" + modelResName + "' doesn't exist.");
            return;
        }

        _curModel = Instantiate(boardTile, Vector3.zero, Quaternion.identity) as GameObject;
        // SetParent keeps the world transform by default, so scale and local position are reset
        // next to put the model at the root's origin.
        _curModel.transform.SetParent(_modelRoot);
        _curModel.transform.localScale = Vector3.one;
        _curModel.transform.localPosition = Vector3.zero;
    }

    private UIHappeningCardBase GetHpnCard(int index)
    {
        // Clones until the pool holds index + 1 cards; since callers ask for 0, 1, 2 in turn, each
        // call adds at most one card.
        while (_hpnCards.Count <= index)
        {
            GameObject cardObj = Instantiate(_refHpnCard.gameObject);
            // Cards are parented under the grid so that Reposition lays them out; scale is reset
            // after reparenting.
            cardObj.transform.SetParent(_gridHpnCards.transform);
            cardObj.transform.localScale = Vector3.one;
            _hpnCards.Add(cardObj.GetComponent<UIHappeningCardBase>());
        }
        return _hpnCards[index];
    }

    /// <summary>
    /// { 1, 2 } gives "Lv.1 > Lv.2", { 3, -1 } gives "Lv.3", { -1, 2 } gives "Lv.2".
    /// </summary>
    private static string GetLevelText(int[] tierAndOj)
    {
        // A null array, or one with fewer than two entries, gives an empty string.
        if (tierAndOj == null || tierAndOj.Length < 2)
            return "";

        int from = tierAndOj[0];
        int to = tierAndOj[1];
        if (from >= 0 && to >= 0)
            return $"Lv.{from} > Lv.{to}";
        if (from >= 0)
            return $"Lv.{from}";
        if (to >= 0)
            return $"Lv.{to}";
        // When both values are negative, for example { -1, -1 }, no level is shown.
        return "";
    }
}
