using System;
using UnityEngine;

/// <summary>
/// One tier tab over a tile space's detail card. Its state is 0 for a finished tier, 1 for the
/// current one, 2 for an unlocked and 3 for a locked tier; clicking it shows that tier on the card.
/// The tabs sit in tier order, so a tab's tier is its place among its siblings plus one.
/// </summary>
public class BoardTileTierTag : MonoBehaviour
{
    [SerializeField] private UILabel _labelTier;
    [SerializeField] private GameObject[] _objStates;
    [SerializeField] private GameObject _objSelected;
    [SerializeField] private UISprite _imgEffect;

    private int _state;
    private Action<int> _callbackClick;

    public void SetTag(int state, int maxStep, Action<int> callbackClick)
    {
        _state = state;
        _callbackClick = callbackClick;

        int tierIndex = TierIndex;
        _labelTier.text = $"{tierIndex}/{maxStep}";

        for (int i = 0; i < _objStates.Length; i++)
            _objStates[i].SetActive(i == state);

        // The bonus effect is shown again by ShowEffect when the tier has earned it.
        _imgEffect.gameObject.SetActive(false);
    }

    public void SetSelect(bool isSelected)
    {
        _objSelected.SetActive(isSelected);
    }

    public void ShowEffect(string bonusIconName)
    {
        _imgEffect.spriteName = bonusIconName;
        _imgEffect.gameObject.SetActive(!string.IsNullOrEmpty(bonusIconName));
    }

    /// <summary>
    /// A locked tier can't be shown.
    /// </summary>
    public void OnClick()
    {
        if (_state == 3)
            return;

        _callbackClick?.Invoke(TierIndex);
    }

    private int TierIndex { get { return transform.GetSiblingIndex() + 1; } }
}
