/*
 * Camp tab button whose selection flag and background sprite are switched together by SetSelected.
 */
using UnityEngine;

public class TodayLogCampTab : UIButtonCallbackController
{
	[SerializeField] UISprite		_imgTabBg;

	private bool _isSelected = false;


	public void SetSelected(bool beSelected)
	{
		_isSelected = beSelected;

		_imgTabBg.gameObject.SetActive(beSelected);
	}
}
