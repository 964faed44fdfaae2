using UnityEngine;

public class UIInnBoardFameTier : MonoBehaviour
{
    #region Inspector Properties

    [SerializeField] private UISprite fameIcon;
    [SerializeField] private UISprite gaugeFame;

    private readonly float gaugeMax = 1f;
    private float gaugeMin = 0f;

    #endregion Inspector Properties

    public void SetFameValue(CampType camp, FameInfo refFameInfos)
    {
        string gaugeTooltip = Localization.Get("STRSYS_UI_TERM_FAME");

        FameTier refFameTier = refFameInfos.CurFameTier;
        int value = refFameInfos.CurFameValue;
        // The tier is used as an index into FameCostPerToken, so every FameTier value needs a
        // matching entry.
        int fameCostMax = DIConstants.FameCostPerToken[(int)refFameTier];

        // 명성등급 2 ~ 4의 경우 fillAmount가 명성 게이지 이미지의 시작점~종료점을 포함하여
        // 이미지에 적용된 마스크로 인해 소숫점 2자리 이하는 잘려서 표시됨. 의도된 방식
        gaugeFame.fillAmount = (float)value / (float)fameCostMax * (gaugeMax - gaugeMin) + gaugeMin;
        fameIcon.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(refFameTier, camp);

        gaugeFame.GetComponent<UIShowToolip>().tooltipDesc = $"{gaugeTooltip} {value}/{fameCostMax}";
    }
}
