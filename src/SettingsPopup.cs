/*
 * Settings popup created on first use that closes on the Cancel or RightClick action, with both
 * handlers attached only while it is enabled. If a dropdown is open, those inputs close the
 * dropdown instead, and only the next press closes the popup.
 */
using Zenvelin.UGUIComponentsForSettings;
using UnityEngine;

public class SettingsPopup : FunctionPopupBase
{
    private static SettingsPopup _instance;
    public static SettingsPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<SettingsPopup>("Prefabs/UI/Popups/SettingsPopup", null);
            }
            return _instance;
        }
    }

    [SerializeField]
    private DropDownUGUI[] _dropDownUGUI;

    public void Init()
    {
        this.gameObject.SetActive(false);
    }

    public void ClickClose()
    {
        base.Close();
    }

    private void OnEnable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("RightClick").performed += OnCancel;
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("RightClick").performed -= OnCancel;
    }

    private void OnCancel(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // Each press closes only the first open dropdown found.
        foreach (DropDownUGUI dropDown in _dropDownUGUI)
        {
            if (dropDown.DropDownIsOpen)
            {
                dropDown.CloseDropdown();
                return;
            }
        }

        Close();
    }
}
