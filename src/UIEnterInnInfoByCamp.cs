/*
 * Builds and lays out an inn board for one camp. Init creates one tile per room build ID and
 * records the camp; Show and both visitor methods then read that camp's stats into the capacity
 * label. Visitor calls go to the tile keyed by the room's build ID, and RepositionActiveTiles lays
 * out only the tiles whose objects are active. Init must run before the others, since it sets the
 * camp and leaves the board hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIEnterInnInfoByCamp : MonoBehaviour
{
	[SerializeField]
	private UILabel _lab_Title;

	[SerializeField]
	private UILabel _lab_Capacity;

	[SerializeField]
	private UITable _tableTiles;

	private Dictionary<string, UIBoardTileOnStage> _boardTiles = new Dictionary<string, UIBoardTileOnStage>();

	private CampType _campType;

	private int _nVisitCount;

	public void Init(CampType campType)
	{
		_lab_Title.text = ((campType == CampType.MOUNTAIN) ? Localization.Get("STRSYS_UI_INNBOARD_CAMP_MOUNTAIN") : Localization.Get("STRSYS_UI_INNBOARD_CAMP_SEASIDE"));
		// Build IDs already on the board are skipped, so calling Init again adds only new rooms.
		foreach (RoomTile item in InnTileManager.Instance.RoomTilesOnBoardOrderByUID(campType))
		{
			if (!CheckExistingTile(item.BuildID))
			{
				UIBoardTileOnStage boardTile = CreateTile(item);
				boardTile.SetBoardTile(item.BuildID, item.PrefabName);
				_boardTiles.Add(item.BuildID, boardTile);
			}
		}
		_campType = campType;
		Hide();
	}

	public void Show(bool isEnterInn = true)
	{
		// Already open: returns without refreshing the label or the layout.
		if (base.gameObject.activeSelf)
		{
			return;
		}
		CampStatOnStage campStatOnStage = ((_campType == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea);
		int curCapacity_All = campStatOnStage.CurCapacity_All;
		int maxCapacity_All = campStatOnStage.MaxCapacity_All;
		_lab_Capacity.text = $"{curCapacity_All}/{maxCapacity_All}";
		base.gameObject.SetActive(value: true);
		// With isEnterInn false no tile is shown here; tiles appear only when AddStayingVisitor
		// shows them.
		if (isEnterInn)
		{
			for (int i = 0; i < _boardTiles.Count; i++)
			{
				_boardTiles.ElementAt(i).Value.ShowAsRoomTile(isEnterInn);
			}
		}
		RepositionActiveTiles();
	}

	public void AddEnterInnVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
	{
		CampStatOnStage campStatOnStage = ((_campType == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea);
		int curCapacity_All = campStatOnStage.CurCapacity_All;
		int maxCapacity_All = campStatOnStage.MaxCapacity_All;
		_lab_Capacity.text = $"{curCapacity_All}/{maxCapacity_All}";
		if (_boardTiles.TryGetValue(roomInfo.buildID, out var value))
		{
			value.AddVisitor(character, roomInfo);
			// The running visit count picks the sound index, so successive arrivals play
			// successive entries.
			SoundManager.Instance.PlaySoundWithIndexByName("sfx_gold_earned", _nVisitCount);
		}
		// Counts every call, even one whose build ID has no tile; Hide resets the count to zero.
		_nVisitCount++;
	}

	public void AddStayingVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
	{
		CampStatOnStage campStatOnStage = ((_campType == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea);
		int curCapacity_All = campStatOnStage.CurCapacity_All;
		int maxCapacity_All = campStatOnStage.MaxCapacity_All;
		_lab_Capacity.text = $"{curCapacity_All}/{maxCapacity_All}";
		if (_boardTiles.TryGetValue(roomInfo.buildID, out var value))
		{
			value.ShowAsRoomTile(isEnterInn: false);
			value.AddStayingVisitor(character, roomInfo);
		}
		RepositionActiveTiles();
	}

	private void OnEnable()
	{
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
		for (int i = 0; i < _boardTiles.Count; i++)
		{
			_boardTiles.ElementAt(i).Value.Hide();
		}
		_nVisitCount = 0;
	}

	private void RepositionActiveTiles()
	{
		// Rows wrap after every columns shown tiles, and each tile after a row's first sits past
		// the previous one by half of each width minus 8. With columns 2, width 100 and height 60,
		// shown tiles go to x 50 and 142, then to x 50 on the next row at y -80, before jitter.
		int columns = _tableTiles.columns;
		int shownIndex = 0;
		UIBoardTileOnStage lastTile = new UIBoardTileOnStage();
		for (int i = 0; i < _boardTiles.Count; i++)
		{
			UIBoardTileOnStage tile = _boardTiles.ElementAt(i).Value;
			if (!tile.gameObject.activeSelf)
			{
				continue;
			}
			// Adds a random offset of 0 to 5 to both x and y on every layout.
			int jitter = new System.Random().Next(0, 6);
			float x;
			if (shownIndex % columns != 0)
			{
				float halfWidths = (tile.GetTileWidth() + lastTile.GetTileWidth()) / 2f;
				// The previous tile's placed x, jitter included, is taken as absolute so the
				// mirrored seaside layout chains the same way.
				float lastX = Math.Abs(lastTile.transform.localPosition.x);
				x = halfWidths + lastX - 8f;
			}
			else
			{
				x = tile.GetTileWidth() / 2f;
			}
			float y = ((float)(-(shownIndex / columns)) * (tile.GetTileHeight() + 20f));
			tile.transform.localPosition = new Vector3(((_campType == CampType.SEASIDE) ? (0f - x) : x) + (float)jitter, y + (float)jitter, 0f);
			lastTile = tile;
			shownIndex++;
		}
	}

	private UIBoardTileOnStage CreateTile(RoomTile item)
	{
		GameObject tileObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/InGame/UIBoardTileOnStage"), Vector3.zero, Quaternion.identity) as GameObject;
		tileObj.transform.SetParent(_tableTiles.transform);
		tileObj.transform.localScale = Vector3.one;
		tileObj.transform.localPosition = Vector3.zero;
		tileObj.name = "tile_" + item.BuildID;
		if (item.BuildID.Contains("dormitory"))
		{
			// Any dormitory build ID switches the table to two columns for all later layouts.
			_tableTiles.columns = 2;
		}
		return tileObj.GetComponent<UIBoardTileOnStage>();
	}

	private bool CheckExistingTile(string BuildID)
	{
		if (_boardTiles.Count == 0)
		{
			return false;
		}
		if (_boardTiles.TryGetValue(BuildID, out var _))
		{
			return true;
		}
		return false;
	}
}
