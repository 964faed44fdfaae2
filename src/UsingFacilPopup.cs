/*
 * Popup listing facility use for both camps. The instance is created from a prefab on first
 * access. InstantiateTileList must run first to build the mountain and seaside tile lists.
 * ShowUsingFacilPopup opens the popup, and AddFacilVisitor sends each visitor to the list of their
 * camp. Close hides both lists, fades out, then deactivates the popup and runs the stored
 * callback.
 */
using System;

using UnityEngine;

public class UsingFacilPopup : FunctionPopupBase
{
    private static UsingFacilPopup _instance;

    [SerializeField]
    private UIUsingFacilByCamp _tileListInMou;

    [SerializeField]
    private UIUsingFacilByCamp _tileListInSea;

    [SerializeField]
    private UIPanel _popupPanel;

    private Action _callbackClose;

    private bool _isClosing;

    public static UsingFacilPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created lazily, on the first access to Instance.
                _instance = FunctionPopupBase.CreateWindow<UsingFacilPopup>("Prefabs/UI/Popups/UsingFacilPopup");
            }
            return _instance;
        }
    }

    private void Awake()
    {
    }

    public void InstantiateTileList()
    {
        base.gameObject.SetActive(value: false);
        _tileListInMou.Init(CampType.MOUNTAIN);
        _tileListInSea.Init(CampType.SEASIDE);
    }

    public void ShowUsingFacilPopup(Action callback = null)
    {
        _tileListInMou.Show();
        _tileListInSea.Show();
        base.gameObject.SetActive(value: true);
        // Resets the alpha, since an earlier Close faded it to 0.
        _popupPanel.alpha = 1f;
        _isClosing = false;
        // Kept until Close finishes its fade. The callback passed to Close itself is not the one
        // invoked.
        _callbackClose = callback;
    }

    public void AddFacilVisitor(CharacterInStage character, UsingInfoAtFacil facilInfo)
    {
        // Only MOUNTAIN goes to the mountain list. Every other camp goes to the seaside list.
        if (character.Camp == CampType.MOUNTAIN)
        {
            _tileListInMou.AddFacilVisitor(character, facilInfo);
        }
        else
        {
            _tileListInSea.AddFacilVisitor(character, facilInfo);
        }
    }

    public override void Close(Action callback = null)
    {
        // Blocks re-entry while the fade is running. The flag is cleared again by
        // ShowUsingFacilPopup.
        if (_isClosing)
        {
            return;
        }
        _isClosing = true;
        // The lists are hidden at once, before the fade-out begins.
        _tileListInMou.Hide();
        _tileListInSea.Hide();
        TweenAlpha.Begin(_popupPanel.gameObject, 0.1f, 0f).SetOnFinished(delegate
        {
            base.gameObject.SetActive(value: false);
            _callbackClose?.Invoke();
        });
    }
}
