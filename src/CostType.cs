/// <summary>
/// The worker costs WISPIE to MAY are 0 to 4, contiguous and in WorkerType's order, so range
/// checks from WISPIE (or SARA) to MAY pick out workers (or staff). Cast from table numbers.
/// </summary>
public enum CostType
{
    WISPIE = 0,
    SARA = 1,
    BUTTER = 2,
    BAMI = 3,
    MAY = 4,
    GOLD = 5,
    GOLD_BYFAME = 6,
    FAME = 7,
    DOUBT = 8,
    TOKEN_MOU = 9,
    TOKEN_SEA = 10,
    SKILLBTN_GRAY = 11,
    SKILLBTN_RED = 12,
    ALL_STAFF_EVENT = 13,
    NONE = -1,
}
