/*
 * Resolves which button icon, or short text label, to show for a UI input action, based on the
 * device in use. GetImageName finds the action in the "UI" map and pulls a control name from its
 * bindings via GetBindingPathByControllerType. It then picks a table by the controller family from
 * GetControllerType: the PlayStation or Xbox table first, then the generic _buttonIconMap, then
 * the action's bound control paths, and finally _buttonStringMap for text. Gamepad state and
 * controller name come from Managers.Instance, so results follow whichever device is current at
 * call time.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections.Generic;
/// <summary>
/// Controller families used to choose an icon set; NONE means the current device is not a gamepad.
/// </summary>
public enum GamePadControllerType
{
    PS_CONTROLLER,
    XBOX_CONTROLLER,
    NONE,
}
public static class DIInputKey
{
    /// <summary>
    /// Generic fallback icon table, keyed by control names, display-string words and some composite
    /// labels. Both Xbox and PlayStation button names appear, so any family can resolve here.
    /// </summary>
    static Dictionary<string, string> _buttonIconMap = new Dictionary<string, string>()
    {
        ["A"] = "button_a",
        ["B"] = "button_b",
        ["X"] = "button_x",
        ["Y"] = "button_y",
         ["Cross"] = "button_cross",
        ["Circle"] = "button_circle",
        ["Square"] = "button_square",
        ["Triangle"] = "button_triangle",
        ["Start"] = "button_start",
        ["Options"] = "button_options",
        ["LB"] = "button_lb",
        ["RB"] = "button_rb",
        ["L1"] = "button_l1",
        ["R1"] = "button_r1",
        ["LT"] = "button_lt",
        ["RT"] = "button_rt",
        ["L2"] = "button_l2",
        ["R2"] = "button_r2",
        ["D-Pad"] = "button_dpad",
        ["buttonNorth"] = "button_y",// 북쪽 방향에 대응하는 버튼. Y 또는 Triangle 버튼.
        ["buttonEast"] = "button_b",
        ["buttonSouth"] = "button_a",
        ["buttonWest"] = "button_x",
        ["LeftStick"] = "button_leftstick",// 왼쪽 스틱 버튼.
        ["RightStick"] = "button_rightstick_vertical", //오른쪽 스틱 버튼.
        ["LeftShoulder"] = "button_lb",// Left Shoulder/Bumper 버튼. L1, LB 버튼.
        ["RightShoulder"] = "button_rb",//Right Shoulder/Bumper 버튼. R1, RB 버튼.
        ["LeftTrigger"] = "button_lt",// 왼쪽 트리거 버튼. L2, LT 버튼.
        ["RightTrigger"] = "button_rt",// 오른쪽 트리거 버튼. R2, RT 버튼.
        ["Submit"] = "keyboard_space",
        ["Space"] = "keyboard_space",
        ["Enter | Space"] = "keyboard_space",
        ["Enter"] = "keyboard_space",
    };
    static Dictionary<string, string> _xboxButtonMap = new Dictionary<string, string>()
    {
      
        ["{Cancel}"] = "button_b",
        ["{Submit}"] = "button_a",
        ["{Menu}"] = "button_start",
        ["buttonNorth"] = "button_y",// 북쪽 방향에 대응하는 버튼. Y 또는 Triangle 버튼.
        ["buttonEast"] = "button_b",
        ["buttonSouth"] = "button_a",
        ["buttonWest"] = "button_x",
        ["leftStick"] = "button_leftstick",// 왼쪽 스틱 버튼.
        ["rightStick"] = "button_rightstick_vertical", //오른쪽 스틱 버튼.
        ["leftShoulder"] = "button_lb",// Left Shoulder/Bumper 버튼. L1, LB 버튼.
        ["rightShoulder"] = "button_rb",//Right Shoulder/Bumper 버튼. R1, RB 버튼.
        ["leftTrigger"] = "button_lt",// 왼쪽 트리거 버튼. L2, LT 버튼.
        ["rightTrigger"] = "button_rt",// 오른쪽 트리거 버튼. R2, RT 버튼.
        ["Start"] = "button_start",
    };
    /// <summary>
    /// PlayStation counterpart of _xboxButtonMap: the same binding keys resolve to
    /// cross/circle/square/triangle and L1/R1/L2/R2 icons.
    /// </summary>
    static Dictionary<string, string> _psButtonMap = new Dictionary<string, string>()
    {
       
        ["{Cancel}"] = "button_circle",
        ["{Submit}"] = "button_cross",
        ["{Menu}"] = "button_options",
        ["buttonNorth"] = "button_triangle",// 북쪽 방향에 대응하는 버튼. Y 또는 Triangle 버튼.
        ["buttonEast"] = "button_circle",
        ["buttonSouth"] = "button_cross",
        ["buttonWest"] = "button_square",
        ["leftStick"] = "button_leftstick",// 왼쪽 스틱 버튼.
        ["rightStick"] = "button_rightstick_vertical", //오른쪽 스틱 버튼.
        ["leftShoulder"] = "button_l1",
        ["rightShoulder"] = "button_r1",//Right Shoulder/Bumper 버튼. R1, RB 버튼.
        ["leftTrigger"] = "button_l2",// 왼쪽 트리거 버튼. L2, LT 버튼.
        ["rightTrigger"] = "button_r2",// 오른쪽 트리거 버튼. R2, RT 버튼.
        ["L2"] = "button_l2",
        ["R2"] = "button_r2",
        ["Options"] = "button_options",
    };
    /// <summary>
    /// Keys with no icon that are shown as text instead. GetImageName returns these with false, so
    /// callers can tell text from an image name.
    /// </summary>
    static Dictionary<string, string> _buttonStringMap = new Dictionary<string, string>()
    {
        ["Cancel"] = "esc",
        ["Escape"] = "esc",
        ["Esc"] = "esc",
        ["LeftShift"] = "Shift",
        ["RightShift"] = "Shift"
    };
    /// <summary>
    /// Maps the current controller's name to an icon family. Switch Pro, the Steam Controller and
    /// generic Steam gamepads are grouped with Xbox, and names absent here also fall back to Xbox
    /// in GetControllerType.
    /// </summary>
    static Dictionary<string, GamePadControllerType> _gamePadMap = new Dictionary<string, GamePadControllerType>
    {
        // playstation
        ["DualShock3GamepadHID"] = GamePadControllerType.PS_CONTROLLER,
        ["DualShock4GamepadHID"] = GamePadControllerType.PS_CONTROLLER,//ps4
        ["DualSenseGamepadHID"] = GamePadControllerType.PS_CONTROLLER, //ps5
        ["DualShock4GampadiOS"] = GamePadControllerType.PS_CONTROLLER, //ios
                                                                      
                                                                      // xboxType
        ["XInputController"] = GamePadControllerType.XBOX_CONTROLLER,
        ["XboxGamepadMacOS"] = GamePadControllerType.XBOX_CONTROLLER,  //macos
        ["XboxOneGampadMacOSWireless"] = GamePadControllerType.XBOX_CONTROLLER,  //macos
        ["XboxController"] = GamePadControllerType.XBOX_CONTROLLER,    //android
        ["SwitchProControllerHID"] = GamePadControllerType.XBOX_CONTROLLER,
                                                                          
                                                                          // steamInput
        ["k_ESteamInputType_PS4Controller"] = GamePadControllerType.PS_CONTROLLER,
        ["k_ESteamInputType_PS3Controller"] = GamePadControllerType.PS_CONTROLLER,
        ["k_ESteamInputType_PS5Controller"] = GamePadControllerType.PS_CONTROLLER,
        ["k_ESteamInputType_SteamController"] = GamePadControllerType.XBOX_CONTROLLER,
        ["k_ESteamInputType_XBox360Controller"] = GamePadControllerType.XBOX_CONTROLLER,
        ["k_ESteamInputType_XBoxOneController"] = GamePadControllerType.XBOX_CONTROLLER,
       ["k_ESteamInputType_GenericGamepad"] = GamePadControllerType.XBOX_CONTROLLER
        // https://partner.steamgames.com/doc/api/ISteamController#ESteamInputType

    };

    /// <summary>
    /// Returns (name, true) for an icon name, (text, false) for a text label, or ("", false) when
    /// nothing matches. With lightmode, icon names found in the platform tables or _buttonIconMap
    /// get a "_bk" suffix, e.g. "button_cross" becomes "button_cross_bk".
    /// </summary>
    public static (string,bool) GetImageName(string actionName,bool lightmode = false)
    {
        // Only actions in the "UI" action map are looked up; a missing action is logged and yields
        // ("", false).
        InputAction inputAction = Managers.Instance.InputActions.FindActionMap("UI").FindAction(actionName);
     
        if (inputAction == null)
        {
            Debug.Log("Cannot find this action name '" + actionName + "'.");
            return ("",false);
        }
        // Example: a binding "<Gamepad>/buttonSouth" yields "buttonSouth", which the PlayStation
        // table turns into "button_cross" and the Xbox table into "button_a".
        string info = GetBindingPathByControllerType(inputAction, Managers.Instance.IsCurrentDeviceGamepad);
        GamePadControllerType currentControllerType = GetControllerType();

        string imageNameKey = "";
        switch (currentControllerType)
        {
            case GamePadControllerType.PS_CONTROLLER:
                // A miss here leaves imageNameKey unset and breaks out to the generic lookups
                // below.
                if (_psButtonMap.TryGetValue(info, out string psImageName))
                {
                    imageNameKey = psImageName;
                    if (lightmode) 
                    { 
                        imageNameKey += "_bk";
                    }

                    return (imageNameKey,true);
                }
                break;
            case GamePadControllerType.XBOX_CONTROLLER:
                if (_xboxButtonMap.TryGetValue(info, out string xboxImageName))
                {
                    imageNameKey = xboxImageName;
                    if (lightmode)
                    {
                        imageNameKey += "_bk";
                    }

                    return (imageNameKey, true);
                }

                break;
            // For keyboard and mouse, the key comes from the first binding's display text, cut at
            // the first space. For instance, a key of "Esc" has no icon but maps to the text "esc"
            // further down.
            case GamePadControllerType.NONE:
                var target = inputAction.bindings[0];
                imageNameKey = target.ToDisplayString().Split(" ")[0];
                break;
        }

        if (_buttonIconMap.TryGetValue(imageNameKey, out string imageName))
        {
            if (lightmode)
            {
                imageName += "_bk";
            }

            return (imageName, true);
        }
        else
        {
            // Second chance: each control the action resolves to is tried by its full control
            // path, and a match is returned as is, without the lightmode suffix.
            foreach (var control in inputAction.controls)
            {
                var path = control.path;
                if (_buttonIconMap.TryGetValue(path, out string name))
                {
                    return (name, true);
                    // path에 해당하는 값이 존재합니다.
                }
            }
            // Last resort: a text label keyed by the same word, returned with false.
            if (_buttonStringMap.TryGetValue(imageNameKey, out string text))
            {
                return (text, false);
            }
           
            return ("",false);
        }
    }
    
    /// <summary>
    /// 현재 연결된 컨트롤러 타입을 반환합니다
    /// </summary>
    public static GamePadControllerType GetControllerType()
    {
        string controllerName = Managers.Instance.GetCurrentControllerName();
        // Any non-gamepad device reports NONE, whatever its name.
        if(!Managers.Instance.IsCurrentDeviceGamepad)
        {
            return GamePadControllerType.NONE;
        }

        if (_gamePadMap.TryGetValue(controllerName, out GamePadControllerType type))
        {
            return type;
        }

        // Unrecognised gamepad names get Xbox icons.
        return GamePadControllerType.XBOX_CONTROLLER;
    }

    static string GetBindingPathByControllerType(InputAction action, bool isGamePad)
    {
        string info = "";
        foreach (var binding in action.bindings)
        {
            if (binding.path.Contains("*/"))
            {
                int length = "*/".Length;
                info = binding.path.Substring(length, binding.path.Length - length);
            }
            if (isGamePad)
            {
                if (binding.path.Contains("<Gamepad>/"))
                {
                    int length = "<Gamepad>/".Length;
                    info = binding.path.Substring(length, binding.path.Length - length);
                }// xbox, ps 
            }
            else
            {
                if (binding.path.Contains("<Keyboard>/"))
                {
                    int length = "<Keyboard>/".Length;
                    info = binding.path.Substring(length, binding.path.Length - length);
                }
            }
        }

        return info;
    }

}
