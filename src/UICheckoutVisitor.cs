/*
 * Fills one checkout row: the guest's portrait, then one slot per period from the room and
 * facility usage records of the guest's camp. Slots are indexed by the period value, so
 * _usedFacilInfos needs an entry for each period. Once a room record has been seen, every later
 * period is shown as used, even without a record of its own.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checkout summary for one guest: room and facility use for each period of the day.
/// </summary>
public class UICheckoutVisitor : MonoBehaviour
{
	[SerializeField]
	private CharacterThumbnail _visitorThumb;

	[SerializeField]
	private List<UICheckoutVisitorUsedFacilInfo> _usedFacilInfos;

	[SerializeField]
	private List<UILabel> _dayIncomeValues;

	private void Awake()
	{
		ResetInfos();
	}

	private void ResetInfos()
	{
		for (int i = 0; i < _usedFacilInfos.Count; i++)
		{
			_usedFacilInfos[i].InitForEmpty();
		}
	}

	public void InitVisitorInfo(CharacterInStage refVisitor)
	{
		// Slots are reset first so a reused row shows nothing from the previous guest.
		ResetInfos();
		_visitorThumb.SetCharacterThumbnail(refVisitor);
		CampStatOnStage campStatOnStage = ((refVisitor.Camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea);
		// The guest must be in a room tile of its camp; a null tile throws on the first lookup
		// below.
		RoomTile roomTile = campStatOnStage.RoomTiles.Find((RoomTile x) => x.Visitors.Exists((CharacterInStage y) => y == refVisitor));
		bool isUsedFacility = false;
		for (PeriodOfDay period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period = (PeriodOfDay)((int)period + 1))
		{
			bool usedRoom = false;
			bool usedFacil = false;
			UsingInfoAtRoom? usingInfoAtRoom = roomTile.FindUsingInfoAtRoom(refVisitor.SpawnID, period);
			if (usingInfoAtRoom.HasValue)
			{
				usedRoom = true;
				// Only room records set this flag, and it stays set, so for example a morning
				// check-in marks every later period as used.
				isUsedFacility = true;
				_usedFacilInfos[(int)period].InitUsedRoomInfo(usingInfoAtRoom.Value);
			}
			// Only the first facility found for a period is shown.
			foreach (FacilTile facilTile in campStatOnStage.FacilTiles)
			{
				UsingInfoAtFacil? usingInfoAtFacil = facilTile.FindUsingInfoAtFacil(refVisitor.SpawnID, period);
				if (usingInfoAtFacil.HasValue)
				{
					usedFacil = true;
					_usedFacilInfos[(int)period].InitUsedFacilInfo(usingInfoAtFacil.Value);
					break;
				}
			}
			if (usedRoom || usedFacil)
			{
				_usedFacilInfos[(int)period].ShowUsedFacilitiesInfo(isUsedFacility: true);
			}
			else if (isUsedFacility)
			{
				_usedFacilInfos[(int)period].ShowUsedFacilitiesInfo(isUsedFacility: true);
			}
			else
			{
				_usedFacilInfos[(int)period].ShowUsedFacilitiesInfo(isUsedFacility: false);
			}
			// The four income labels are reset to a bare "+" on every pass through the loop.
			_dayIncomeValues[0].text = "+";
			_dayIncomeValues[1].text = "+";
			_dayIncomeValues[2].text = "+";
			_dayIncomeValues[3].text = "+";
		}
	}

	public void SetEmpty()
	{
		_visitorThumb.SetEmpty();
	}
}
