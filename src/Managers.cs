/*
 * Sets up the game's persistent manager object: it keeps one instance across scene loads, swaps
 * NGUI and TextMeshPro fonts to match the localization language, and links a full-screen setting
 * to the window state. Each FixedUpdate compares Screen.fullScreen with the stored setting and
 * writes the new value back when they differ. Start also reads the PlayerInput actions, enables
 * the Steamworks object only when DIConstants.UseSteamworks is set, and starts achievements on the
 * kept instance. Save-library exceptions are shown to the player as a confirm-only popup.
 */
using System.Collections.Generic;
using HeathenEngineering.SteamworksIntegration.API;
using HeathenEngineering.SteamworksIntegration;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using Zenvelin.SettingsGenerator;

// 유니티 상 초기 설정
public class Managers : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the first instance; later copies destroy their own GameObject.
    /// </summary>
    public static Managers Instance;

    [SerializeField] private NGUIFont _fontTitle;

    [SerializeField] private NGUIFont _fontContents;
    [SerializeField] private TMP_FontAsset _tmp_fontContents;

    [SerializeField] private TMP_FontAsset _tmp_fallbackFontJp;
    [SerializeField] private TMP_FontAsset _tmp_fallbackFontSc;
    [SerializeField] private TMP_FontAsset _tmp_fallbackFontTc;

    [SerializeField] private List<Font> _ttfTitleFonts = new List<Font>();
    [SerializeField] private List<Font> _ttfFonts = new List<Font>();

    [SerializeField] private SteamworksCreator _steamworksCreator;
    [SerializeField] private AchievementManager _achiveManager;

    [Tooltip("Fullscreen Mode should be checked and set automatically when alt+Enter(or cmd+F) is executed.")]
    public SettingsProvider SettingsProvider;
    public string FullScreenID;
    [System.NonSerialized]
    public FullScreenConnection Connection;
    
    private InputActionAsset _inputActions;
    public InputActionAsset InputActions { get { return _inputActions; } }

    /// <summary>
    /// Reads PlayerInput twice per call; both scheme names count as gamepad input.
    /// </summary>
    public bool IsCurrentDeviceGamepad => 
        GetComponent<PlayerInput>().currentControlScheme == "Gamepad" ||
        GetComponent<PlayerInput>().currentControlScheme == "Joystick"; // 230302 Steam Deck

    public System.Action<PlayerInput> controlChangedAction = null;
    public AchievementManager Achievments{ get { return _achiveManager; } }

    private TotalCollection _totalCollection = new TotalCollection();
    public TotalCollection CurTotalCollection { get { return _totalCollection; } }


    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Also called from Awake on the kept instance.
        DontDestroyOnLoad(gameObject);

        SetFont();
        // Subscribing after the first call means fonts are set now and again on every language
        // change; OnDestroy removes the handler.
        Localization.onLocalize += SetFont;
        
        // Gets the bool, creating it as false if absent, and reuses any connection already
        // attached so one FullScreenConnection serves the setting.
        var fullScreenSetting = SettingsProvider.Settings.GetOrCreateBool(FullScreenID, false);
        if (!fullScreenSetting.HasConnection())
        {
            Connection = new FullScreenConnection();
            fullScreenSetting.SetConnection(Connection);
        }
        else
        {
            Connection = fullScreenSetting.GetConnection() as FullScreenConnection;
        }

        _inputActions = GetComponent<PlayerInput>().actions;
        // Activates or deactivates the Steamworks creator to match the build constant.
        _steamworksCreator.gameObject.SetActive(DIConstants.UseSteamworks);

        if (Instance == this)
        {
            _achiveManager.Initialize();
        }

        // Json ES3 예외처리
        ES3Internal.ES3DisplayMsgToUser.OnES3Exception += ShowErrorMsg;
    }

    private void SetFont()
    {
        // IndexOf returns -1 when the current language is not in knownLanguages, which the range
        // check below sends to index 0.
        int index = System.Array.IndexOf(Localization.knownLanguages, Localization.language);

        // The bound comes from _ttfFonts only, so _ttfTitleFonts must hold at least as many
        // entries for the title lookup to succeed.
        if (index >= _ttfFonts.Count || index < 0)
        {
            index = 0;
        }

        _fontTitle.dynamicFont = _ttfTitleFonts[index];
        _fontContents.dynamicFont = _ttfFonts[index];
        // Only fallback slot 0 is overwritten, so the table must already have an entry. Index 3
        // picks _tmp_fallbackFontSc, 4 picks _tmp_fallbackFontTc, and any other index, including
        // the 0 fallback, picks _tmp_fallbackFontJp.
        switch (index)
        {
            case 3:
                _tmp_fontContents.fallbackFontAssetTable[0] = _tmp_fallbackFontSc;
                break;
            case 4:
                _tmp_fontContents.fallbackFontAssetTable[0] = _tmp_fallbackFontTc;
                break;
            default:
                _tmp_fontContents.fallbackFontAssetTable[0] = _tmp_fallbackFontJp;
                break;
        }
    }

    private void OnDestroy()
    {
        Localization.onLocalize -= SetFont;

        ES3Internal.ES3DisplayMsgToUser.OnES3Exception -= ShowErrorMsg;
    }

    // 한프레임에 한번씩 체크
    private void FixedUpdate()
    {
        // Passes the live window state in; CheckValueChanged writes it only on a mismatch, so a
        // toggle made outside the settings UI still ends up in the setting.
        CheckValueChanged(Screen.fullScreen);
    }

    private void CheckValueChanged(bool value)
    {
        var fullScreenSetting = SettingsProvider.Settings.GetBool(FullScreenID);
        if (fullScreenSetting.GetValue() == value)
            return;

        Debug.Log("Change Full Screen");

        if (fullScreenSetting != null)
        {
            // The second argument is passed as true along with the new value.
            fullScreenSetting.SetValue(value, true);
        }
    }

    /// <summary>
    /// Its name matches the message PlayerInput sends when the active control scheme changes.
    /// </summary>
    private void OnControlsChanged(PlayerInput input)
    {
        //https://steamworks.github.io/features/input/input_controller_support_features/
        if(SteamInputManager.current != null) 
            SteamInputManager.current.RefreshNow();
        
        if (controlChangedAction != null)
            controlChangedAction.Invoke(input);
    }

    /// <summary>
    /// Get the current Gamepad type
    /// </summary>
    /// <returns></returns>
    public string GetCurrentControllerName()
    {
        // An empty string from Steam Input means no controller type was reported, so the Unity
        // Input System is tried next.
        string deviceName = SteamInputManager.GetSteamInputControllerType();
        if (deviceName != "")
            return deviceName;

        // A connected gamepad's name is returned only while the active scheme is Gamepad or
        // Joystick; otherwise the result is an empty string.
        if (Gamepad.current != null)
        {
            // 230302 Steam Deck
            if (GetComponent<PlayerInput>().currentControlScheme == "Gamepad" || GetComponent<PlayerInput>().currentControlScheme == "Joystick")
            {
                return Gamepad.current.name;
            }
        }
        return "";
    }

    public void ShowErrorMsg(System.Exception e)
    {
        // The callback is empty, so confirming only closes the popup.
        OkCancelPopup.ShowOnlyConfirmBtn("Error", e.Message, Localization.Get("STRSYS_UI_COMMON_OK"), doneResult => {
        });
    }
}
