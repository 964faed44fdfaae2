/*
 * Shows the key or button bound to one UI input action, either as an icon sprite or as text on a
 * background, and refreshes when the control scheme changes. DIInputKey.GetImageName supplies the
 * name and the icon flag. When that name is empty, the first word of the action's first binding
 * display string is shown as text. An empty key name dims the widget instead of disabling it, and
 * the compose flag shows _imgAlter.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class UIKeyInfo : MonoBehaviour
{
    [SerializeField] private UILabel _textKey;
    [SerializeField] private UISprite _imgKeyIcon;
    [SerializeField] private UISprite _imgAlter;
    [SerializeField] private UISprite _imgKeyBg;
    [SerializeField] private InputActionName _actionName;
    [SerializeField] private bool _onLightMode = false;

    private bool _mUpdated = false;

    /// <summary>
    /// Set only by SetActionName; SetKeyInfo uses it to decide whether the _imgAlter sprite is
    /// shown.
    /// </summary>
    private bool _useCompose = false;

    private void Start()
    {
        Managers.Instance.controlChangedAction += OnControlsChanged;

        UpdateKeyInfo();
    }

    private void OnDestroy()
    {
        Managers.Instance.controlChangedAction -= OnControlsChanged;
    }

    private void OnControlsChanged(PlayerInput input)
    {
        _mUpdated = false;

        // An inactive object keeps the flag cleared and refreshes on its next OnEnable.
        if (gameObject.activeSelf == true)
            UpdateKeyInfo();
    }

    private void OnEnable()
    {
        if (_mUpdated == false)
            UpdateKeyInfo();
    }

    private void UpdateKeyInfo()
    {
        _mUpdated = true;
        if (_actionName != InputActionName.None)
        {
            // The enum value's name must match an action name in the "UI" map, or only a log line
            // is written.
            string actionName = _actionName.ToString();
            if (Managers.Instance.InputActions.FindActionMap("UI", false).FindAction(actionName, false) != null)
            {
                (string, bool) keyInfo = DIInputKey.GetImageName(actionName, _onLightMode);

                if (keyInfo.Item1 != "")
                {
                    SetKeyInfo(keyInfo.Item1, keyInfo.Item2);
                }
                else
                {
                    // IF NOT KEYNAME SET
                    InputBinding binding = Managers.Instance.InputActions.FindActionMap("UI", false).FindAction(actionName, false).bindings[0];

                    // Only the first space-separated word is kept; a display string "Left Shift"
                    // would show as "Left".
                    string[] keyString = binding.ToDisplayString().Split(' ');
                    SetKeyInfo(keyString[0], false);
                }
            }
            else
                Debug.Log(string.Format("This input action is null. : {0}", _actionName));
        }
        else
            SetKeyInfo("", false);
    }

    public void SetActionName(string actionName, bool useCompose = false)
    {
        // TryParse ignores case here. On failure it still writes the enum's default value into
        // _actionName, and no refresh happens.
        if (Enum.TryParse(actionName, true, out _actionName))
        {
            _useCompose = useCompose;
            UpdateKeyInfo();
        }
    }

    public void SetKeyInfo(string keyName, bool showIcon)
    {
        if (keyName == "")
        {
            // An empty name only drops the widget's alpha to 0.01, leaving sprites and text as
            // they were.
            GetComponent<UIWidget>().alpha = 0.01f;
            return;
        }

        if (showIcon == true)
        {
            _imgKeyIcon.gameObject.SetActive(true);
            _imgKeyBg.gameObject.SetActive(false);
            _textKey.text = "";
            _imgKeyIcon.spriteName = keyName;
        }
        else
        {
            _imgKeyIcon.gameObject.SetActive(false);
            _imgKeyBg.gameObject.SetActive(true);
            _textKey.text = keyName;
        }

        if(_useCompose == false)
            _imgAlter.gameObject.SetActive(false);
        else
            _imgAlter.gameObject.SetActive(true);

        // Restores full alpha in case an earlier empty name dimmed the widget.
        GetComponent<UIWidget>().alpha = 1f;
    }
}
