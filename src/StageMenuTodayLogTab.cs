/*
 * Today-log tab that holds the seaside and mountain camp boards and slides between them by moving
 * a cave object and a close background along x. InitTab builds both boards' tiles, and ShowTab
 * refreshes their figures. SetCamp and MoveTo pick the x bounds for the chosen camp and show only
 * the arrow pointing toward the other camp. With a gamepad, enabling the tab turns on the stage
 * view's browsing mode after a short delay, and disabling it turns browsing mode off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageMenuTodayLogTab : TabMenuBase
{
	[SerializeField] TodayLogBoardTilesByCamp	_boardTilesOfSeaside;
	[SerializeField] TodayLogBoardTilesByCamp	_boardTilesOfMountain;
	[SerializeField] UIButton					_btn_toRight;
	[SerializeField] UIButton					_btn_toLeft;
	[SerializeField] int						_minXofCave;
	[SerializeField] int						_maxXofCave;
	[SerializeField] int						_minXofCloseBg;
	[SerializeField] int						_maxXofCloseBg;
	[SerializeField] GameObject					_caveObject;
	[SerializeField] GameObject					_closeBgObject;

	/// <summary>
	/// Starting at NONE means the first SetCamp with a real camp always moves. After that it holds
	/// the camp last moved to.
	/// </summary>
	private CampType _curCampTab = CampType.NONE;


	public override void InitTab()
	{
		_boardTilesOfSeaside.InitializeCampTiles(CampType.SEASIDE);
		_boardTilesOfMountain.InitializeCampTiles(CampType.MOUNTAIN);
	}


	public override void ShowTab()
	{
		_boardTilesOfSeaside.UpdateInfos();
		_boardTilesOfMountain.UpdateInfos();

		base.ShowTab();
	}


	public void SetCamp(CampType camp, bool isTween = false)
	{
		if(_curCampTab == camp)
			return;
		
		// Any other camp, such as INN, falls back to seaside. The early-return check above
		// compares the value before this fallback.
		if(camp != CampType.SEASIDE && camp != CampType.MOUNTAIN)
			camp = CampType.SEASIDE;

		MoveTo(camp, isTween);

		_curCampTab = camp;
	}

	private void MoveTo(CampType camp, bool isTween = false)
	{
		// Mountain uses the max x values and seaside the min values, for both the cave and the
		// close background.
		float pos = camp == CampType.MOUNTAIN ? _maxXofCave : _minXofCave;
		Vector3 targetPos = new Vector3(pos, _caveObject.transform.localPosition.y, _caveObject.transform.localPosition.z);

		float pos2 = camp == CampType.MOUNTAIN ? _maxXofCloseBg : _minXofCloseBg;
		Vector3 targetPos2 = new Vector3(pos2, _closeBgObject.transform.localPosition.y, _closeBgObject.transform.localPosition.z);


		if(isTween)
		{
			var posTween = TweenPosition.Begin(_caveObject, 0.2f, targetPos);
			TweenPosition.Begin(_closeBgObject, 0.2f, targetPos2);
			// Both arrows stay hidden during the 0.2 s tween, and the cave tween's finish callback
			// then shows the one toward the other camp.
			_btn_toRight.gameObject.SetActive(false);
			_btn_toLeft.gameObject.SetActive(false);

			posTween.SetOnFinished(() => {
				if(camp == CampType.MOUNTAIN)
				{
					_btn_toLeft.gameObject.SetActive(true);
					_btn_toRight.gameObject.SetActive(false);
				}
				else
				{
					_btn_toRight.gameObject.SetActive(true);
					_btn_toLeft.gameObject.SetActive(false);
				}
			});
		}
		else
		{
			Debug.Log("Not Tween");
			_caveObject.transform.localPosition = targetPos;
			_closeBgObject.transform.localPosition = targetPos2;

			if(camp == CampType.MOUNTAIN)
			{
				_btn_toRight.gameObject.SetActive(false);
				_btn_toLeft.gameObject.SetActive(true);
			}
			else
			{
				_btn_toRight.gameObject.SetActive(true);
				_btn_toLeft.gameObject.SetActive(false);
			}
		}
	}

	public void ClickToViewRight()
	{
		SetCamp(CampType.MOUNTAIN, true);
	}

	public void ClickToViewLeft()
	{
		SetCamp(CampType.SEASIDE, true);
	}


	private void OnEnable()
	{
		if(Managers.Instance.IsCurrentDeviceGamepad && !StageView.Instance.IsOnBrowsingMode)
		{
			StartCoroutine(StartBrowsingMode());
		}
	}

	private IEnumerator StartBrowsingMode()
	{
		// Waits 0.2 seconds before turning on browsing mode.
		yield return new WaitForSeconds(0.2f);
		StageView.Instance.OnBrowsingMode();
	}

	private void OnDisable()
	{
		if(Managers.Instance.IsCurrentDeviceGamepad && StageView.Instance.IsOnBrowsingMode)
		{
			StageView.Instance.OffBrowsingMode();
		}
	}

}
