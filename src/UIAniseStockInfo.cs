using UnityEngine;

/// <summary>
/// The stage's panel of the anise contraband sale: the stock left, and a sold-out mark once it
/// runs out. It follows the anise event controller and hides while the sale isn't running (and in
/// free mode).
/// </summary>
public class UIAniseStockInfo : MonoBehaviour
{
    [SerializeField] private UILabel _labelStock;
    [SerializeField] private GameObject _objContents;
    [SerializeField] private GameObject _objSoldOut;

    private AniseEventController _boundCon;

    void Update()
    {
        AniseEventController eventCon = GetController();
        if (eventCon != _boundCon)
            Bind(eventCon);

        bool isShown = _boundCon != null && _boundCon.IsActive;
        if (_objContents.activeSelf != isShown)
            _objContents.SetActive(isShown);
    }

    void OnDestroy()
    {
        Bind(null);
    }

    private AniseEventController GetController()
    {
        if (StageView.Instance == null || StageView.Instance.IsFreeMode)
            return null;

        InnManagerOnStage innManager = InnManagerOnStage.Instance;
        return innManager != null ? innManager.AniseEventCon : null;
    }

    private void Bind(AniseEventController eventCon)
    {
        if (_boundCon != null)
        {
            _boundCon.onCountChanged -= OnCountChanged;
            _boundCon.onCountReachedToMax -= OnSoldOut;
        }

        _boundCon = eventCon;
        if (_boundCon == null)
            return;

        _boundCon.onCountChanged += OnCountChanged;
        _boundCon.onCountReachedToMax += OnSoldOut;
        OnCountChanged(Mathf.Max(0, _boundCon.AeCount_CbStock).ToString());
    }

    private void OnCountChanged(string count)
    {
        _labelStock.text = count;
        _objSoldOut.SetActive(_boundCon != null && _boundCon.AeCount_CbStock == 0);
    }

    private void OnSoldOut()
    {
        _objSoldOut.SetActive(true);
    }
}
