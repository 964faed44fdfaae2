/*
 * Popup showing each camp's current fame tier and the conditions for reaching the next one.
 * ShowFameInfo sets the two tier plates (only in the inn lobby view), fills the condition rows,
 * shows the popup and runs PlayAppear. PlayAppear waits before hooking the close inputs, so no
 * input closes the popup during that time. In bonus mode Submit closes it; otherwise Cancel does,
 * and in the stage view a phase change closes it too. Close is ignored until PlayAppear finishes,
 * then unhooks those handlers and runs the stored callback.
 */
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class FameInfoPopup : FunctionPopupBase
{
    private static FameInfoPopup _instance = null;
    /// <summary>
    /// False while PlayAppear runs, which makes Close a no-op.
    /// </summary>
    private bool _isReady = true;

    [SerializeField] private UIFameTierPlate[] _famePlates;
    [SerializeField] private UIFameConditionItem[] _labelConditionsSeaside;
    [SerializeField] private UIFameConditionItem[] _labelConditionsMountain;
    [SerializeField] private UIButton _btnClose;

    private System.Action _callbackClose;

    public static FameInfoPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<FameInfoPopup>("Prefabs/UI/Popups/FameInfoPopup", null);
            }
            return _instance;
        }
    }

    /// <summary>
    /// 뷰 로드 시, 팝업 내 요소들 초기화.
    /// </summary>
    public void InitPopup()
    {
        gameObject.SetActive(false);
    }

    public void ShowFameInfo(bool isBonus, System.Action callbackClose = null)
    {
        _callbackClose = callbackClose;

        // Plate 0 is seaside and plate 1 is mountain; in any other view the plates keep whatever
        // tiers they already hold.
        if (ViewLoader.Instance.CurrentViewType == ViewType.InnLobbyView)
        {
            _famePlates[0].SetFameTier(LobbyManager.Instance.GetFameInfo(CampType.SEASIDE).CurFameTier);
            _famePlates[1].SetFameTier(LobbyManager.Instance.GetFameInfo(CampType.MOUNTAIN).CurFameTier);
        }

        SetCondition();
        Show();
        StartCoroutine(PlayAppear(isBonus));

    }

    /// <summary>
    /// Each row past the end of a camp's condition array is hidden, as is every row when the array
    /// is null. With two conditions and three rows, rows 0 and 1 are set and row 2 is hidden.
    /// </summary>
    private void SetCondition()
    {
        var upgradeInfoSea = LobbyManager.Instance.GetFameInfo(CampType.SEASIDE).GetFameUpgradeInfoToNextTierForUI();
        var upgradeInfoMou = LobbyManager.Instance.GetFameInfo(CampType.MOUNTAIN).GetFameUpgradeInfoToNextTierForUI();

        for (int i = 0; i < _labelConditionsSeaside.Length; i++)
        {
            if ((upgradeInfoSea?.Length ?? 0) > i)
            {
                _labelConditionsSeaside[i].SetCondition(upgradeInfoSea[i]);
            }
            else
            {
                _labelConditionsSeaside[i].HideItem();
            }
        }

        for (int i = 0; i < _labelConditionsMountain.Length; i++)
        {
            if ((upgradeInfoMou?.Length ?? 0) > i)
            {
                _labelConditionsMountain[i].SetCondition(upgradeInfoMou[i]);
            }
            else
            {
                _labelConditionsMountain[i].HideItem();
            }
        }
    }

    IEnumerator PlayAppear(bool isBonus)
    {
        _isReady = false;
        yield return new WaitForSeconds(0.02f);
        // The total delay is 1.02 seconds in bonus mode and 0.22 seconds otherwise.
        yield return new WaitForSeconds(isBonus ? 1f : 0.2f);

        if (isBonus)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnCancel;
        }
        else
        {
            if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
            {
                PhaseManager.Instance.OnPhaseChanged += CloseAtPhaseChanged;
            }
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        }
        _isReady = true;
    }

    void CloseAtPhaseChanged(PhaseType type)
    {
        Close();
    }

    public override void Close(System.Action callback = null)
    {
        if (!_isReady)
            return;

        // Both actions are unhooked whichever mode was used; removing a handler that was never
        // added leaves the event unchanged.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;

        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            PhaseManager.Instance.OnPhaseChanged -= CloseAtPhaseChanged;
        }
        base.Close();
        _callbackClose?.Invoke();
    }

    void OnCancel(InputAction.CallbackContext context)
    {
        Close();
    }

}
