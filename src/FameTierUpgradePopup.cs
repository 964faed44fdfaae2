/*
 * Celebration popup shown when one or both camps' fame tier has just risen. ShowFameInfo shows a
 * plate for each camp that upgraded, sets it to the tier below the current one, and records the
 * new tier number. PlayAppear then plays a sound; after 0.4 seconds it reveals the new tier's icon
 * and scales the plate in, and after another 0.5 seconds it shows the localized tier name and the
 * close button. Submit is hooked only at the end of that sequence, and Close does nothing until
 * then. Closing runs the stored callback and resets both recorded tiers to -1.
 */
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.InputSystem;

public class FameTierUpgradePopup : FunctionPopupBase
{
    private static FameTierUpgradePopup _instance = null;
    private bool _isReady = true;

    [SerializeField] private UIFameTierPlate[] _famePlates;
    [SerializeField] private UISprite[] _imgFameSea;
    [SerializeField] private UISprite[] _imgFameMou;
    [SerializeField] private UILabel _labelTitleSea;
    [SerializeField] private UILabel _labelTitleMou;
    [SerializeField] private UIGrid _gridFamePlate;
    [SerializeField] private UIButton _btnClose;


    private System.Action _callbackClose;
    /// <summary>
    /// -1 means this camp did not upgrade; otherwise this holds the new tier's integer value, used
    /// both to index _imgFameSea and to look up the tier's table data.
    /// </summary>
    private int _nIndexTierSea = -1;
    private int _nIndexTierMou = -1;

    public static FameTierUpgradePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<FameTierUpgradePopup>("Prefabs/UI/Popups/FameTierUpgradePopup", null);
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

    public void ShowFameInfo(bool upgradeSea, bool upgradeMou, System.Action callbackClose = null)
    {
        _callbackClose = callbackClose;

        _famePlates[0].gameObject.SetActive(upgradeSea);
        _famePlates[1].gameObject.SetActive(upgradeMou);

        if (upgradeSea)
        {
            // With a current tier value of 3, the plate shows tier 2 and 3 is stored, so the plate
            // starts at the old tier and the new tier's icon appears on it later.
            var fameTierSea = (FameTier)((int)InnManagerOnStage.Instance.GetFameInfo(CampType.SEASIDE).CurFameTier - 1);
            _famePlates[0].SetFameTier(fameTierSea);
            _nIndexTierSea = ((int)fameTierSea + 1);
        }

        if (upgradeMou)
        {
            var fameTierMou = (FameTier)((int)InnManagerOnStage.Instance.GetFameInfo(CampType.MOUNTAIN).CurFameTier - 1);
            _famePlates[1].SetFameTier(fameTierMou);
            _nIndexTierMou = ((int)fameTierMou + 1);
        }


        Show();
        // The grid is repositioned after the plates' active states change, so the layout follows
        // the plates being shown.
        _gridFamePlate.Reposition();
        // The close button and titles stay hidden and the plate scale tweens are reset until
        // PlayAppear reveals them in order.
        _btnClose.gameObject.SetActive(false);
        _labelTitleSea.gameObject.SetActive(false);
        _labelTitleMou.gameObject.SetActive(false);
        _famePlates[0].GetComponent<TweenScale>().ResetToBeginning();
        _famePlates[1].GetComponent<TweenScale>().ResetToBeginning();
        StartCoroutine(PlayAppear());
    }

    IEnumerator PlayAppear()
    {
        _isReady = false;
        SoundManager.Instance.PlaySoundByName("sfx_getFameBonus");

        yield return new WaitForSeconds(0.4f);

        if (_nIndexTierSea != -1)
        {
            // The icon index is the new tier value, so tier 3 shows _imgFameSea[3].
            _imgFameSea[_nIndexTierSea].gameObject.SetActive(true);
            _imgFameSea[_nIndexTierSea].GetComponent<TweenScale>().enabled = true;
            _imgFameSea[_nIndexTierSea].GetComponent<TweenScale>().ResetToBeginning();
            _imgFameSea[_nIndexTierSea].GetComponent<TweenScale>().PlayForward();

            _famePlates[0].RepositionGrid();
            _famePlates[0].GetComponent<TweenScale>().enabled = true;
            _famePlates[0].GetComponent<TweenScale>().ResetToBeginning();
            _famePlates[0].GetComponent<TweenScale>().PlayForward();
        }

        if (_nIndexTierMou != -1)
        {
            _imgFameMou[_nIndexTierMou].gameObject.SetActive(true);
            _imgFameMou[_nIndexTierMou].GetComponent<TweenScale>().enabled = true;
            _imgFameMou[_nIndexTierMou].GetComponent<TweenScale>().ResetToBeginning();
            _imgFameMou[_nIndexTierMou].GetComponent<TweenScale>().PlayForward();

            _famePlates[1].RepositionGrid();
            _famePlates[1].GetComponent<TweenScale>().enabled = true;
            _famePlates[1].GetComponent<TweenScale>().ResetToBeginning();
            _famePlates[1].GetComponent<TweenScale>().PlayForward();
        }

        yield return new WaitForSeconds(0.5f);

        if (_nIndexTierSea != -1)
        {
            // The title comes from the table entry for the new tier and camp, localized through
            // its strName key.
            FameTierInfoData data = TableDataManager.Instance.FindFameTierInfoData((FameTier)_nIndexTierSea, CampType.SEASIDE);
            _labelTitleSea.text = Localization.Get(data.strName);
            _labelTitleSea.gameObject.SetActive(true);
        }

        if (_nIndexTierMou != -1)
        {
            FameTierInfoData data = TableDataManager.Instance.FindFameTierInfoData((FameTier)_nIndexTierMou, CampType.MOUNTAIN);
            _labelTitleMou.text = Localization.Get(data.strName);
            _labelTitleMou.gameObject.SetActive(true);
        }

        _btnClose.gameObject.SetActive(true);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnCancel;
        _isReady = true;
    }

    /// <summary>
    /// Ignored until PlayAppear has finished, so the popup cannot be closed mid-animation.
    /// </summary>
    public override void Close(System.Action callback = null)
    {
        if (!_isReady)
            return;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnCancel;
        base.Close();
        _callbackClose?.Invoke();
        // Clearing both tiers keeps a later show for one camp from replaying the other camp's last
        // upgrade.
        _nIndexTierSea = -1;
        _nIndexTierMou = -1;
    }

    void OnCancel(InputAction.CallbackContext context)
    {
        Close();
    }

}
