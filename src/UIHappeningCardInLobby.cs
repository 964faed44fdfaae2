/*
 * Fills one happening card with a case's title, thumbnail, occurrence chance and camp ribbon, and
 * shows the title as a tooltip while hovered. Init resets the first state control and activates
 * the card. SetState separately drives the second state control and the percent label's colour.
 */
using UnityEngine;

/// <summary>
/// 모험자 정보 탭 - 좌상단의 발생 예정 사건을 보여주는 카드 UI의 컴포넌트
/// </summary>
public class UIHappeningCardInLobby : MonoBehaviour
{
    #region Inspector Properties

    public UIButton hpnCardButton;

    [SerializeField] protected UIStateControl _uiStateCtrl;
    [SerializeField] protected UISprite _campFlagImg;   // 일단은 카드 좌상단엔 캠프를 표시함. 추후 필요에 따라 수정가능.
    [SerializeField] protected UISprite _DisabledBgImg;
    [SerializeField] protected UILabel _txtTitle;
    [SerializeField] protected UILabel _txtDrawPercent;
    [SerializeField] protected UISprite _imgHpnThumb;

    [SerializeField] protected UIStateControl _uiState; // 변경사항 표기

    #endregion Inspector Properties

    public void Init(HappeningCaseData refHpnCase, int occurProb, CampType camp)
    {
        _uiStateCtrl.SetInactiveAll();

        if (occurProb == -1) //-1 : 확정 이벤트
        {
            _txtDrawPercent.gameObject.SetActive(false);
        }
        else
        {
            // Any value other than -1 is shown as a percent, so 25 displays as 25%.
            _txtDrawPercent.gameObject.SetActive(true);
            _txtDrawPercent.text = $"{occurProb}%";
        }
        _txtTitle.text = refHpnCase.L10N_Title;
        _imgHpnThumb.spriteName = refHpnCase.thumbnailImg;

        // Only the three listed camps set a ribbon; any other camp leaves the sprite from the
        // previous Init.
        switch (camp)
        {
            case CampType.MOUNTAIN:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_forest";
                break;
            case CampType.SEASIDE:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_seaside";
                break;
            case CampType.INN:
                _campFlagImg.spriteName = "hpncard_thumb_ribbon_inn";
                break;
        }
        gameObject.SetActive(true);
    }

    // 사건 상태 표시. 칸별로 미리보기 정보가 바뀔 시 사용하지만 현재는 쓰이지 않는다.
    public void SetState(int nState)
    {
        // Values 0 to 4 select a named state and other values change nothing; the Deleted state
        // leaves the percent colour as it was.
        switch (nState)
        {
            case 0:
                _uiState.SetState("Normal");
                _txtDrawPercent.color = UIColor.Brown;
                break;
            case 1:
                _uiState.SetState("Diff");
                _txtDrawPercent.color = UIColor.SecondaryDark;
                break;
            case 2:
                _uiState.SetState("Deleted");
                // 발생 예상 정보를 쓰지 않음
                break;
            case 3:
                _uiState.SetState("Added");
                _txtDrawPercent.color = UIColor.SecondaryDark;
                break;
            case 4:
                _uiState.SetState("Updated");
                _txtDrawPercent.color = UIColor.SecondaryDark;
                break;
        }
    }

    public void ClickHappeningCard()
    {

    }


    #region Event Handlers

    /// <summary>
    /// NGUI sends OnHover to the object under the pointer, so this has no callers in code; the
    /// tooltip uses the title label's current text and the card's position.
    /// </summary>
    private void OnHover(bool isOver)
    {
        if (isOver)
        {
            CommonToolTip.Instance.Show(_txtTitle.text, transform.position);
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    #endregion Event Handlers
}
