/// <summary>
/// One entry of the free-mode wispie shop: the skill uid on offer, or hidden when there is none.
/// </summary>
public struct FmWispieItemInfo
{
    public int itemUid;
    public bool isHidden;
}
