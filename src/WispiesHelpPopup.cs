/*
 * Wispie help shop popup, created from a prefab on first access. Show plays the opening animation,
 * shows the current token amount, and fills one item entry per record from the stage manager,
 * matched by index. Closing resumes the background music and plays the closing animation. The base
 * Close runs only when that animation reports it has finished.
 */
using UnityEngine;

public class WispiesHelpPopup : FunctionPopupBase
{
    private static WispiesHelpPopup _instance;

    [SerializeField]
    private UIStatusGold _fmTokenInfo;

    [SerializeField]
    private UIButton _btnClose;

    [SerializeField]
    private UIWispiesHelpItem[] _shopItemList;

    [SerializeField]
    private GameObject[] _resultObjs;

    [SerializeField]
    private Animator _popupAnimator;

    private bool _isActionClose;

    public static WispiesHelpPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FunctionPopupBase.CreateWindow<WispiesHelpPopup>("Prefabs/UI/Popups/WispiesHelpPopup");
            }
            return _instance;
        }
    }

    private void Awake()
    {
        base.gameObject.SetActive(value: false);
    }

    public void Init()
    {
        base.gameObject.SetActive(value: false);
    }

    public override void Show(System.Action callback = null)
    {
        _popupAnimator.Play("OpenPopup");
        _fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken, isDirectly: true);
        FmWispieItemInfo[] fmWispieItemInfos = FM_StageManager.Instance.GetFmWispieItemInfos;
        // Entries are paired with records by index, so there must be at least as many entries as
        // records.
        for (int i = 0; i < fmWispieItemInfos.Length; i++)
        {
            _shopItemList[i].SetShopItem(fmWispieItemInfos[i], i);
        }
        base.Show(callback);
    }

    private void SetKeyInputActive(bool isActive)
    {
    }

    private void ResetUI()
    {
        _isActionClose = false;
    }

    public void ClickToNext(System.Action callback = null)
    {
        if (!_isActionClose)
        {
            _isActionClose = true;
            Close();
        }
    }

    public override void Close(System.Action callback = null)
    {
        ResetUI();
        SoundManager.Instance.ResumeBGM();
        // The callback is registered before the animation starts, so the base Close waits for the
        // end of "ClosePopup".
        _popupAnimator.GetBehaviour<AnimationCallbackBehaviour>().SetCallback(delegate
        {
            base.Close();
        });
        _popupAnimator.Play("ClosePopup");
        SetKeyInputActive(isActive: false);
    }
}
