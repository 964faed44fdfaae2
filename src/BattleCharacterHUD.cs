/*
 * Shows a small panel with a unit's HP and attack numbers, tinted by the unit's grade; Init hides
 * it, and the show and hide calls switch it on and off.
 */
using UnityEngine;

public class BattleCharacterHUD : MonoBehaviour
{
	public UISprite unitStatusInfo;

	public UILabel statusHP;

	public UILabel statusAtk;

	public void Init()
	{
		base.gameObject.SetActive(value: false);
	}

	public void ShowBattleStatusInfo(int hp, int atk, CharacterInStage target)
	{
		base.gameObject.SetActive(value: true);
		statusHP.text = hp.ToString();
		statusAtk.text = atk.ToString();
		unitStatusInfo.color = DICommonResourceNames.GetUnitGradeColor(target.Grade, true);
	}

	public void HideBattleStatusInfo()
	{
		base.gameObject.SetActive(value: false);
	}
}
