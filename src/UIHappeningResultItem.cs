/// <summary>
/// Fills the card from the happening case, then activates its GameObject to show it.
/// </summary>
public class UIHappeningResultItem : UIHappeningCardBase
{
    public void ReflectHpnCaseInfo(HappeningCase refHpnCase, HappeningItem refHpnItem)
    {
        // 정보 업데이트
        SetHpnCaseInfo(refHpnCase);

        // 화면 노출
        gameObject.SetActive(true);
    }
}
