/*
 * A single fame tier icon: its camp sprite, a number label, and a grey tint for the active state.
 * The serialized camp is applied in Awake.
 */
using UnityEngine;

public class UIFameTierIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite _imgFame;
    [SerializeField]
    private UILabel _labelNumber;
    [SerializeField]
    private CampType _camptype;

    private void Awake()
    {
        SetCampType(_camptype);
    }

    public void SetFameTier(int num)
    {
        _labelNumber.text = num.ToString();
    }
    public void SetFameTier(FameTier fameTier, bool isPurchasable = true)
    {
        // Shows the enum value plus one, in light red when the tier cannot be bought.
        _labelNumber.text = ((int) fameTier + 1).ToString();
        _labelNumber.color = isPurchasable ? UIColor.White : UIColor.LightRed;
    }
    public void SetFameState(bool beActive)
    {
        // The active state is shown in grey, the inactive one in white.
        _imgFame.color = beActive ? Color.gray : Color.white;
    }
    public void SetCampType(CampType camptype)
    {
        _camptype = camptype;
        _imgFame.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(_camptype);
    }

    
}
