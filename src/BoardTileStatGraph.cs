using UnityEngine;

/// <summary>
/// Bar graph of a board tile's stat tiers: charge, fame, doubt, operation, service and food. A
/// stat the tile doesn't have (tier NONE) hides its bar.
/// </summary>
public class BoardTileStatGraph : MonoBehaviour
{
    // Bars in order: charge, fame, doubt, operation, service, food.
    [SerializeField] private UISprite[] _bars;
    [SerializeField] private UILabel[] _labelTiers;
    [SerializeField] private GameObject _objEmpty;

    // InnStatTier runs C (0) to SS (7), so a full bar is 8 steps.
    private const float TierSteps = 8f;

    public void SetGraph(RoomTile tile)
    {
        if (tile == null)
        {
            SetEmpty();
            return;
        }

        SetTiers(tile.TierUICharge, tile.TierUIFame, tile.TierUIDoubt, tile.TierUIOper, tile.TierUIServ, tile.TierUIFood);
    }

    public void SetGraph(FacilTile tile)
    {
        if (tile == null)
        {
            SetEmpty();
            return;
        }

        SetTiers(tile.TierUICharge, tile.TierUIFame, tile.TierUIDoubt, tile.TierUIOper, tile.TierUIServ, tile.TierUIFood);
    }

    public void SetEmpty()
    {
        for (int i = 0; i < _bars.Length; i++)
        {
            _bars[i].fillAmount = 0f;
            _bars[i].gameObject.SetActive(false);
            if (i < _labelTiers.Length)
                _labelTiers[i].text = "";
        }

        if (_objEmpty != null)
            _objEmpty.SetActive(true);
    }

    private void SetTiers(params InnStatTier[] tiers)
    {
        if (_objEmpty != null)
            _objEmpty.SetActive(false);

        for (int i = 0; i < _bars.Length; i++)
        {
            InnStatTier tier = i < tiers.Length ? tiers[i] : InnStatTier.NONE;
            bool hasStat = tier != InnStatTier.NONE;

            _bars[i].gameObject.SetActive(hasStat);
            _bars[i].fillAmount = hasStat ? ((int)tier + 1) / TierSteps : 0f;
            if (i < _labelTiers.Length)
                _labelTiers[i].text = hasStat ? tier.ToString() : "";
        }
    }
}
