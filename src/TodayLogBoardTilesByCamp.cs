/*
 * One camp's board in the today log. It places the camp's room and facility tiles from
 * InnManagerOnStage as prefab instances in fixed slot objects and fills the capacity and income
 * labels. InitializeCampTiles must run first because it stores the camp stat that UpdateInfos
 * reads. It can be called again, since a tile is skipped when a tile group already carries its
 * build ID as its GameObject name. Each new tile replaces the slot's visible children and is
 * initialised from the matching board tile found through InnTileManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TodayLogBoardTilesByCamp : MonoBehaviour
{
	[SerializeField] UILabel			_labelTitle;
	[SerializeField] UILabel			_labelCapacity;
	[SerializeField] UILabel			_labelIncome;
	[SerializeField] List<GameObject>	_roomTileSlots;
	[SerializeField] List<GameObject>	_facilTileSlots;

	/// <summary>
	/// Tile groups created so far. Their GameObject names are the build IDs that the duplicate
	/// check compares.
	/// </summary>
	List<UIBoardTileGroup>		_roomTileGroups = new List<UIBoardTileGroup>();
	List<UIBoardTileGroup>		_facilTileGroups = new List<UIBoardTileGroup>();
	CampType					_campType;

	CampStatOnStage				_refCampStat;
	

	public void InitializeCampTiles(CampType camp)
	{
		_campType = camp;
		_refCampStat = (_campType == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea;

		List<RoomTile> roomTiles = _refCampStat.RoomTiles;
		List<FacilTile> facilTiles = _refCampStat.FacilTiles;


		// 방 프리팹 추가
		for(int i = 0; i < roomTiles.Count; i++)
		{
			if(!CheckExistingTile(roomTiles[i].BuildID, _roomTileGroups))
			{
				// Room positions come after the facility positions, so the slot index subtracts
				// the facility slot count. For example, with 6 facility slots, PosIndex 8 maps to
				// room slot 2.
				int slotIdx = roomTiles[i].PosIndex - _facilTileSlots.Count;
				UIBoardTileGroup tileInSlot = LoadBoardTile(roomTiles[i].PrefabName, _roomTileSlots[slotIdx].transform, roomTiles[i].BuildID);
				SetTileAsRoom(tileInSlot, roomTiles[i].UName);
				_roomTileGroups.Add(tileInSlot);

				// A room at PosIndex 12 shows slot 6 and hides slots 0 and 1, and a room at
				// PosIndex 6 does the reverse. If both exist, the later one in the list decides.
				if(roomTiles[i].PosIndex == 12)
				{
					_roomTileSlots[6].gameObject.SetActive(true);
					_roomTileSlots[0].gameObject.SetActive(false);
					_roomTileSlots[1].gameObject.SetActive(false);
				}
				else if(roomTiles[i].PosIndex == 6)
				{
					_roomTileSlots[6].gameObject.SetActive(false);
					_roomTileSlots[0].gameObject.SetActive(true);
					_roomTileSlots[1].gameObject.SetActive(true);
				}
			}
		}

		// 시설 프리팹 추가
		for(int i = 0; i < facilTiles.Count; i++)
		{
			if(!CheckExistingTile(facilTiles[i].BuildID, _facilTileGroups))
			{
				UIBoardTileGroup tileInSlot = LoadBoardTile(facilTiles[i].PrefabName, _facilTileSlots[facilTiles[i].PosIndex].transform, facilTiles[i].BuildID);
				SetTileAsFacil(tileInSlot, facilTiles[i].UName);
				_facilTileGroups.Add(tileInSlot);
			}
		}

		// Every facility slot is shown after placement, including slots that hold no tile.
		for(int i = 0; i < _facilTileSlots.Count; i++)
		{			
			_facilTileSlots[i].SetActive(true);
		}
	}

	public void UpdateInfos()
	{
		// 현재 숙박 중인 캐릭터 수
		int curVisitor = _refCampStat.VisitorsOnDay.FindAll( x => x.NoStayType == NoStayType.STAY )?.Count ?? 0;

		// 최대 수용 인원(다른 캠프 시설 영향 고려)
		int totalCap = _refCampStat.MaxCapacity_All;
		

		// Capacity reads as staying visitors over total capacity, such as 3/8, and the label drops
		// to half alpha when nobody stays.
		_labelCapacity.text = $"{curVisitor}/{totalCap}";
		if(curVisitor == 0)
		{
			_labelCapacity.alpha = 0.5f;
		}
		else
		{
			_labelCapacity.alpha = 1f;
		}



		// 전날 소득
		int roomIncome = System.Linq.Enumerable.Sum(_refCampStat.RoomTiles, x => x.IncomeSumToday);
		// Room tiles add their income for today, and facility tiles add their all-day income up to
		// the previous period.
		int facilIncome = System.Linq.Enumerable.Sum(_refCampStat.FacilTiles, x => x.IncomeSumInAllDayUntilPrevPeriod);
		int incomeSum = roomIncome + facilIncome;
		TextEffect.SetAlphaByValue(_labelIncome, incomeSum);


		// 보드타일 인포 갱신
		foreach(UIBoardTileGroup tileGroup in _roomTileGroups)
		{
			tileGroup.UpdateTileInfo();
		}

		foreach(UIBoardTileGroup tileGroup in _facilTileGroups)
		{
			tileGroup.UpdateTileInfo();
		}
	}

	private UIBoardTileGroup LoadBoardTile(string tilePrefabName, Transform parentObj, string buildID)
	{
		// Everything already in the slot is deactivated, including an earlier tile, so only the
		// new instance shows.
		for(int i = 0; i < parentObj.childCount; i++)
		{
			GameObject child = parentObj.transform.GetChild(i).gameObject;
			if(child != null)
				child.SetActive(false);
		}

		GameObject objPrefab = Instantiate(Resources.Load("Prefabs/InnBoardTiles/" + tilePrefabName), Vector3.zero, Quaternion.identity) as GameObject;
		objPrefab.transform.SetParent(parentObj);
		// The instance is scaled to 98% and centred in its slot.
		objPrefab.transform.localScale = Vector3.one * 0.98f;
		objPrefab.transform.localPosition = Vector3.zero;
		// CheckExistingTile relies on this name to recognise tiles that are already placed.
		objPrefab.name = buildID;

		return objPrefab.GetComponent<UIBoardTileGroup>();
	}

	private bool CheckExistingTile(string buildID, List<UIBoardTileGroup> tileList)
	{
		if(tileList.Count == 0)
			return false;

		foreach(UIBoardTileGroup tileGroup in tileList)
		{
			if(tileGroup.name == buildID)
				return true;
		}

		return false;
	}

	private void SetTileAsRoom(UIBoardTileGroup boardTile, string roomTileUName)
	{
		RoomTile tile = InnTileManager.Instance.FindRoomTileOnBoard(roomTileUName);

		// If no board tile matches the name, the group is left uninitialised but is still added to
		// the list.
		if(tile != null)
		{
			boardTile.Init(tile, true);
		}
	}

	private void SetTileAsFacil(UIBoardTileGroup boardTile, string facilTileUName)
	{
		FacilTile tile = InnTileManager.Instance.FindFacilTileOnBoard(facilTileUName);

		if(tile != null)
		{
			boardTile.Init(tile, true);
		}
	}

}
