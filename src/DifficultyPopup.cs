/*
 * Difficulty choice popup with three toggles that map in order to EASY, NORMAL and HARD. Show
 * loads the prefab through the PopupBase loader, then Init fills the button texts and a sub
 * description whose key and color depend on free mode, and picks the toggle that starts active.
 * The title view always starts on EASY, and the inn lobby view starts on the recorded difficulty.
 * After a short real-time delay that toggle becomes the hovered and selected object in controller
 * mode, so gamepad input starts on it. Callers read the choice through GetSelectedDifficultyType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DifficultyPopup : PopupBase
{
    public UILabel _okText_default;
    public UILabel _cancelText;
    public UIToggle[] _difficultyToggles;
    public GameObject _okBtn_default;
    public UIGrid _gridBtns;
    public UILabel subDescText;

    public static DifficultyPopup Show(string ok, string cancel, bool isFreeMode, PopupCloseCallback callback = null)
    {
        // A failed load returns null before Init, so callers must check the result.
        DifficultyPopup popup = Show<DifficultyPopup>("Prefabs/UI/Popups/CommonDifficultyPopup", callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        popup.Init(ok, cancel, isFreeMode);
        return popup;
    }

    private void Start()
    {

    }

    private void Init(string ok, string cancel, bool isFreeMode)
    {
        _cancelText.text = cancel;
        _okText_default.text = ok;

        if (isFreeMode)
        {
            subDescText.text = Localization.Get("STRSYS_UI_DIFFICULTY_DESC_SUB_FMODE");
            subDescText.color = UIColor.Red;
        }
        else
        {
            subDescText.text = Localization.Get("STRSYS_UI_DIFFICULTY_DESC_SUB");
            subDescText.color = UIColor.Brown200;
        }

        int toggleIndex = GetToggleIndexForInitDifficultyPopup;
        if (toggleIndex >= _difficultyToggles.Length)
        {
            Debug.Log("Difficulty Toggle Length Error");
        }
        _difficultyToggles[toggleIndex].startsActive = true;
        StartCoroutine(StartColliderEnabled(_difficultyToggles[toggleIndex].gameObject, 0.01f));
    }

    /// <summary>
    /// Any other view, or any difficulty outside the three handled, falls through to index 0.
    /// </summary>
    private int GetToggleIndexForInitDifficultyPopup
    {
        get
        {
            switch (ViewLoader.Instance.CurrentViewType)
            {
                case ViewType.TitleView:
                    return 0;
                case ViewType.InnLobbyView:
                    switch (RecordDataManager.Instance.GetCurDifficulty)
                    {
                        case DifficultyType.EASY:
                            return 0;
                        case DifficultyType.NORMAL:
                            return 1;
                        case DifficultyType.HARD:
                            return 2;
                    }
                    break;
            }
            return 0;
        }
    }

    /// <summary>
    /// Waits in unscaled time, so the selection still happens while the time scale is zero.
    /// </summary>
    private IEnumerator StartColliderEnabled(GameObject obj, float delayTime)
    {
        yield return new WaitForSecondsRealtime(delayTime);

        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        UICamera.hoveredObject = obj;
        UICamera.selectedObject = obj;
    }


    public override void Ok()
    {
        base.Ok();
    }

    public override void Cancel()
    {
        base.Cancel();
    }

    private void OnDestroy()
    {

    }

    /// <summary>
    /// Bound to the toggles' change event; it logs only when the toggle that raised the event
    /// turned on.
    /// </summary>
    public void OnChangeToggle()
    {
        if (UIToggle.current.value)
        {
            Debug.Log(this.GetSelectedDifficultyType);
        }
    }

    /// <summary>
    /// FindIndex gives -1 when no toggle is on, and that case falls to EASY, as would any index
    /// above 2.
    /// </summary>
    public DifficultyType GetSelectedDifficultyType
    {
        get
        {
            int index = System.Array.FindIndex(_difficultyToggles, x => x.value);
            switch (index)
            {
                case 0:
                    return DifficultyType.EASY;
                case 1:
                    return DifficultyType.NORMAL;
                case 2:
                    return DifficultyType.HARD;
                default:
                    return DifficultyType.EASY;
            }
        }
    }
}
