/*
 * Monthly-goal tab that reinitialises its goal popup widget each time it is shown; InitTab does
 * nothing.
 */
using UnityEngine;

public class StageMenuMonthlyGoalTab : TabMenuBase
{
	[SerializeField] UIMGoalPopupBase	_uIMGoalPopup;


	public override void InitTab()
	{

	}

	public override void ShowTab()
	{
		base.ShowTab();
		Init();
	}


	private void Init()
	{
		_uIMGoalPopup.Init();
	}
}
