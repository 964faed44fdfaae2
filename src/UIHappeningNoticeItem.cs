/*
 * Fills a happening notice card, shows the expiry badge when the case has an expiration result
 * that is not hidden, and slides the card in from the right to a target position.
 */
using UnityEngine;

public class UIHappeningNoticeItem : UIHappeningCardBase
{
    [SerializeField]
    private UISprite badgeExpired; //1턴이동 시 만료되는 의뢰를 표기하는 뱃지

    [SerializeField]
    private TweenPosition _twPos;

    public void ReflectHpnCaseInfo(HappeningCase refHpnCase, Vector3 targetPos)
    {
        _isNoticeDesc = true;

        // 정보 업데이트
        SetHpnCaseInfo(refHpnCase);

        // 만료처리 안내
        if (refHpnCase.HpnAtExpiration != null && refHpnCase.HideExpireInfo == false)
        {
            badgeExpired.gameObject.SetActive(true);
        }
        else
        {
            badgeExpired.gameObject.SetActive(false);
        }

        // ResetToBeginning makes every call replay from the x = 1800 start, even if the tween
        // already ran.
        transform.localPosition = new Vector3(1800, 0, 0);
        _twPos.from = transform.localPosition;
        _twPos.to = targetPos;

        _twPos.ResetToBeginning();
        _twPos.PlayForward();
    }
}
