/// <summary>
/// Each camp's reservable happening for the image management UI: its token cost, its reward and
/// whether it can be reserved, plus the camp that holds the reservation (INN for none).
/// </summary>
public struct HpnInfoForUIManageImage
{
    public int costMou;
    public int rewardMou;
    public bool isReservableMou;
    public int costSea;
    public int rewardSea;
    public bool isReservableSea;
    public CampType reservedCamp;
}
