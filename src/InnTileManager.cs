/*
 * Keeps the inn's tile board (room and facility tiles on the mountain and seaside camps) for both
 * the lobby and a running stage, and in free mode for a separate set of spaces. Lobby entry copies
 * purchase records from RecordDataManager, settles dormitory refunds, rebuilds one TileSpace per
 * recorded entry and writes the records back. Stage entry builds the spaces again and flattens
 * their placed tiles into the owned room and facility lists. Room assignment, facility choice and
 * board lookups read those lists. Buy and refund calls go through the lobby token checks and then
 * refresh the camp tile lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InnTileManager : MonoBehaviour
{
	/// <summary>
	/// Lazily created singleton; the getter makes a new GameObject holding this component whenever
	/// no instance is stored yet.
	/// </summary>
	private static InnTileManager _instance;
	public static InnTileManager Instance
	{
		get
		{
			if (_instance == null)
            {
				GameObject gameObject = new GameObject("~" + typeof(InnTileManager));
				_instance = gameObject.AddComponent<InnTileManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Set by SetFreeModeFlag and cleared by both lobby init paths. It switches period lookup,
	/// tutorial routing, special-guest rooms and bonus-worker counts.
	/// </summary>
	private bool _isFreeMode;
	/// <summary>
	/// Free-mode spaces, filled only by SetTileSpacesFM; FindFmTileSpace returns null outside free
	/// mode instead of reading this list.
	/// </summary>
	private List<FM_TileSpace> _fmTileSpaces;
	/// <summary>
	/// Normal-mode spaces, rebuilt by SetTileSpaces, with one entry per purchase-info record, in
	/// UID order starting at DIConstants.TileSpacesUID_First.
	/// </summary>
	private List<TileSpace> _tileSpaces;
	/// <summary>
	/// Flattened tiles currently set on spaces, rebuilt by MakeOwnedTilesList. While it is null,
	/// several lookups below fall back to scanning _tileSpaces.
	/// </summary>
	private List<RoomTile> _ownedRooms;
	private List<FacilTile> _ownedFacils;

	//집채 분리 예외처리
	private int _refundTokenNum_DormitoryS;
	/// <summary>
	/// Token totals worked out by CloseDomitoryAndCalculateRefundTokens;
	/// GetRefundTokenNumForDormitory hands each one out once and then resets it to zero.
	/// </summary>
	private int _refundTokenNum_DormitoryM;

	// 기록용 변수
	// Key - tilesSpace의 UName ex) tileLoc00
	// Value1 - 구매시 현재 인게임의 스텝 (totalStep기준), 2 - 구매 후 인게임에서 사용할 스텝 (bought-owned). 보통은 (1, 0) ~ (1,1) 혹은 (0,0)
	private Dictionary<string, (sbyte, sbyte)> _purchaseInfoOnSpaces;

	#region Init
	// 스테이지 시작시 혹은 로비에서 Next 버튼으로 다음주로
	public void InitForNewWeekInLobby() // On Enter Inn Scene (stage)
	{
		// Order matters: purchase info must be loaded before the dormitory step reads it, and
		// before SetTileSpaces sizes the space list from its count.
		_isFreeMode = false;

		InitPurchaseInfoByRecordData();
		CloseDomitoryAndCalculateRefundTokens();
		SetTileSpaces(isInLobby: true);
		RecordTileSpaceInfosForStage();
	}

	// 스테이지 시작시 혹은 로비에서 Next버튼으로 다음주로
	public void InitOnLoadSavedataInLobby(bool isInLobby = false)
	{
		// Same sequence as InitForNewWeekInLobby; the flag is passed only to the purchase-info
		// load, and SetTileSpaces is still given isInLobby true.
		_isFreeMode = false;

		InitPurchaseInfoByRecordData(isInLobby);
		CloseDomitoryAndCalculateRefundTokens();
		SetTileSpaces(isInLobby: true);
		RecordTileSpaceInfosForStage();
	}

	/// <summary>
	/// Merges RecordDataManager's purchase records into the local dictionary entry by entry. Keys
	/// already present are overwritten, new keys are added, and keys missing from the record are
	/// kept.
	/// </summary>
	private void InitPurchaseInfoByRecordData(bool isInLobby = false)
	{
		Dictionary<string, (sbyte, sbyte)> recordData = RecordDataManager.Instance.PurchaseInfoOnSpaces;

        // Only an absent or empty dictionary is replaced, so code that already holds this instance
        // keeps seeing current data after a reload.
        if (_purchaseInfoOnSpaces == null || _purchaseInfoOnSpaces.Count == 0) // 아예 Directory<> 자체를 재할당하면 object 가리키고 있는 다른곳에서 쇼핑리스트 보기 이상해짐
        {
            _purchaseInfoOnSpaces = new Dictionary<string, (sbyte, sbyte)>();
        }
		// Each tuple is copied field by field, so later changes to the local entry, such as the
		// dormitory reset, do not touch the record's tuple through this path.
		for (int i = 0; i < recordData.Count; i++)
		{
			string uname = recordData.Keys.ToArray()[i];
			(sbyte, sbyte) values = new(recordData[uname].Item1, recordData[uname].Item2);
			if (_purchaseInfoOnSpaces.ContainsKey(uname))
			{
				_purchaseInfoOnSpaces[uname] = values;
			}
			else
			{
				_purchaseInfoOnSpaces.Add(uname, values);
			}
		}
	}

	/// <summary>
	/// The space count comes from the number of purchase entries, not from table data. With 26
	/// entries, UIDs First through First+25 are looked up, so the purchase info must be loaded
	/// first.
	/// </summary>
	private void SetTileSpaces(bool isInLobby)
	{
		_tileSpaces = new List<TileSpace>();
		for (int i = 0; i < _purchaseInfoOnSpaces.Count; i++)
		{
			TileSpaceData spaceData = TableDataManager.Instance.FindTileSpaceData(DIConstants.TileSpacesUID_First + i);
			_tileSpaces.Add(new TileSpace().Init(spaceData, isInLobby));
		}
	}

	/// <summary>
	/// Stops at the first space whose purchasable room or facility passes every cost and
	/// requirement check; it logs that tile and returns true.
	/// </summary>
	public bool HasPurchasableTileInLobby
	{
		get 
		{
			foreach (var space in _tileSpaces)
			{
				// Room
				if (space.PurchasableRoomTile != null)
				{
					if (CheckEnoughToBuy(space.PurchasableRoomTile)) // 비용부족하지 않은 구매 가능 객실 체크
					{
						UnityEngine.Debug.Log($"[구매가능객실] {space.PurchasableRoomTile.L10N_Name}({space.PurchasableRoomTile.UName}) 등");
						return true;
					}
				}
				// Tiles
				if (space.PurchasableFacilTile != null)
				{
					if (CheckEnoughToBuy(space.PurchasableFacilTile)) // 비용부족하지 않은 구매 가능 시설 체크
					{
						UnityEngine.Debug.Log($"[구매가능시설] {space.PurchasableFacilTile.L10N_Name} 등");
						return true;
					}
				}
			}

			return false;
		}
	}

	/// <summary>
	/// True as soon as any space reports a purchase made this week, which is the state that
	/// RefundFacilityTileInHand accepts.
	/// </summary>
	public bool HasRefundableTileInLobby
	{
		get 
		{
			foreach (var space in _tileSpaces)
			{
				if (space.HasBoughtThisWeek)
				{
					return true;
				}
			}

			return false;
		}
	}
	#endregion

	#region Cost Info & Check Enough
	/// <summary>
	/// Checks in order: camp tokens, gold tokens, fame tier and three ability levels, stopping at
	/// the first unmet one. A requirement equal to the current value passes, because each check
	/// fails only on strictly greater.
	/// </summary>
	public bool CheckEnoughToBuy(RoomTile targetRoom) // 객실 요구 코스트 만족 여부 반환
    {
		if (!HasEnoughCampTokenToBuy(targetRoom)) { return false;}
		if (!HasEnoughAllTokenToBuy(targetRoom)) { return false;}
		if (!HasEnoughFameTierToBuy(targetRoom)) { return false;}
		if (!HasEnoughAbilOperLvToBuy(targetRoom)) { return false;}
		if (!HasEnoughAbilServLvToBuy(targetRoom)) { return false;}
		if (!HasEnoughAbilFoodLvToBuy(targetRoom)) { return false;}
		return true;
	}

	/// <summary>
	/// Leaves out both token checks, so it tells whether only fame and ability requirements are
	/// met.
	/// </summary>
	public bool CheckEnoughToBuyExceptTokens(RoomTile targetRoom) // 객실 요구 코스트 만족 여부 반환
	{
		if (!HasEnoughFameTierToBuy(targetRoom)) { return false;}
		if (!HasEnoughAbilOperLvToBuy(targetRoom)) { return false;}
		if (!HasEnoughAbilServLvToBuy(targetRoom)) { return false;}
		if (!HasEnoughAbilFoodLvToBuy(targetRoom)) { return false;}
		return true;
	}

	public bool HasEnoughCampTokenToBuy(RoomTile targetRoom) //캠프 토큰 조건 만족 여부 반환 
	{
		// The token pool is picked by the tile's PossibleCamp; any camp other than MOUNTAIN reads
		// the seaside pool.
		int curHasCampToken = targetRoom.PossibleCamp == CampType.MOUNTAIN ? LobbyManager.Instance.InnStatus.CurTokenMou : LobbyManager.Instance.InnStatus.CurTokenSea;
		if (targetRoom.CostCampToken > curHasCampToken) { return false; }
		return true;
	}

	public bool HasEnoughAllTokenToBuy(RoomTile targetRoom) //전체 토큰 조건 만족 여부 반환
	{
		if (targetRoom.CostGoldToken > LobbyManager.Instance.InnStatus.CurTokenAll) { return false; }
		return true;
	}

	public bool HasEnoughFameTierToBuy(RoomTile targetRoom) // 명성 등급 조건 만족 여부 반환
    {
		// Compares against the fame tier of the lobby camp stat matching PossibleCamp, using
		// FameTier ordering; a tile needing a higher tier fails.
		FameTier curFameTier = targetRoom.PossibleCamp == CampType.MOUNTAIN ? LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier : LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier;
		if (targetRoom.NeedFameTier > curFameTier) { return false; }
		return true;
	}

	public bool HasEnoughAbilOperLvToBuy(RoomTile targetRoom) // 운영 역량 조건 만족 여부 반환
    {
		if (targetRoom.NeedOperLv > LobbyManager.Instance.InnStatus.CurAbility_OperLV) { return false; }
		return true;
	}

	public bool HasEnoughAbilServLvToBuy(RoomTile targetRoom) // 서비스 역량 조건 만족 여부 반환
    {
		if (targetRoom.NeedServLv > LobbyManager.Instance.InnStatus.CurAbility_ServLV) { return false; }
		return true;
	}

	public bool HasEnoughAbilFoodLvToBuy(RoomTile targetRoom) // 식당,조리 역량 조건 만족 여부 반환
	{
		if (targetRoom.NeedFoodLv > LobbyManager.Instance.InnStatus.CurAbility_FoodLV) { return false; }
		return true;
	}

	/// <summary>
	/// Facility version of the room check, with the same six conditions in the same order and the
	/// same tie-passes rule.
	/// </summary>
	public bool CheckEnoughToBuy(FacilTile targetFacil) // 시설 요구 코스트 만족 여부 반환
	{
		if (!HasEnoughCampTokenToBuy(targetFacil)) { return false;}
		if (!HasEnoughAllTokenToBuy(targetFacil)) { return false;}
		if (!HasEnoughFameTierToBuy(targetFacil)) { return false;}
		if (!HasEnoughAbilOperLvToBuy(targetFacil)) { return false;}
		if (!HasEnoughAbilServLvToBuy(targetFacil)) { return false;}
		if (!HasEnoughAbilFoodLvToBuy(targetFacil)) { return false;}
		return true;
	}

	/// <summary>
	/// Facility version that ignores the camp and gold token costs.
	/// </summary>
	public bool CheckEnoughToBuyExceptTokens(FacilTile targetFacil) // 시설 요구 코스트 만족 여부 반환
	{
		if (!HasEnoughFameTierToBuy(targetFacil)) { return false; }
		if (!HasEnoughAbilOperLvToBuy(targetFacil)) { return false; }
		if (!HasEnoughAbilServLvToBuy(targetFacil)) { return false; }
		if (!HasEnoughAbilFoodLvToBuy(targetFacil)) { return false; }
		return true;
	}

	public bool HasEnoughCampTokenToBuy(FacilTile targetFacil) //캠프 토큰 조건 만족 여부 반환 
	{
		int curHasCampToken = targetFacil.PossibleCamp == CampType.MOUNTAIN ? LobbyManager.Instance.InnStatus.CurTokenMou : LobbyManager.Instance.InnStatus.CurTokenSea;
		if (targetFacil.CostCampToken > curHasCampToken) { return false; }
		return true;
	}

	public bool HasEnoughAllTokenToBuy(FacilTile targetFacil) //전체 토큰 조건 만족 여부 반환
	{
		if (targetFacil.CostGoldToken > LobbyManager.Instance.InnStatus.CurTokenAll) { return false; }
		return true;
	}

	public bool HasEnoughFameTierToBuy(FacilTile targetFacil) // 명성 등급 조건 만족 여부 반환
	{
		FameTier curFameTier = targetFacil.PossibleCamp == CampType.MOUNTAIN ? LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier : LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier;
		if (targetFacil.NeedFameTier > curFameTier) { return false; }
		return true;
	}

	public bool HasEnoughAbilOperLvToBuy(FacilTile targetFacil) // 운영 역량 조건 만족 여부 반환
	{
		if (targetFacil.NeedOperLv > LobbyManager.Instance.InnStatus.CurAbility_OperLV) { return false; }
		return true;
	}

	public bool HasEnoughAbilServLvToBuy(FacilTile targetFacil) // 서비스 역량 조건 만족 여부 반환
	{
		if (targetFacil.NeedServLv > LobbyManager.Instance.InnStatus.CurAbility_ServLV) { return false; }
		return true;
	}

	public bool HasEnoughAbilFoodLvToBuy(FacilTile targetFacil) // 식당,조리 역량 조건 만족 여부 반환
	{
		if (targetFacil.NeedFoodLv > LobbyManager.Instance.InnStatus.CurAbility_FoodLV) { return false; }
		return true;
	}
	#endregion

	#region Inn/Refund Tile
	// 가진 타일(on Hand or refundable) 구매
	public void BuyInnTileInHand(RoomTile targetRoom)
	{
		// An unaffordable tile leaves tokens, board and records untouched; the steps that follow
		// (spend, place, mark the space, refresh, goal and achievement checks) run only after this
		// passes.
		if (!CheckEnoughToBuy(targetRoom)) { return; }

		// 0. 토큰 사용
		LobbyManager.Instance.SpendTokenForBuyTile(targetRoom);

		// 1. board에 올림
		targetRoom.PlaceTileOnBoard(targetRoom.PossibleCamp);

		// 2. TileSpace에 기록
		_tileSpaces.Find(item => item.PurchasableRoomTile?.UName == targetRoom.UName).BuyInnTile();

		// 3. CampData 해당 왼쪽 보드에 추가
		if (targetRoom.BelongingCamp == CampType.MOUNTAIN) // 현재 내 캠프가 산이면
		{
			// The list refreshed is the one for BelongingCamp as read after PlaceTileOnBoard, not
			// PossibleCamp.
			LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshRoomTilesList();
		}
		else // CampType.SEASIDE
		{
			LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.RefreshRoomTilesList();
		}

		// 4. goal check
		RecordDataManager.Instance.CurThemeInfo.CheckGoal_ExpandTileSpace();

		// 5. 업적 체크
		Managers.Instance.Achievments.Check_ByExpandTiles();
	}

	// 가진 타일(on Hand or refundable) 구매
	public void BuyInnTileInHand(FacilTile targetFacil)
	{
		if (!CheckEnoughToBuy(targetFacil)) { return; }

		// 0. 토큰 사용
		LobbyManager.Instance.SpendTokenForBuyTile(targetFacil);

		// 1. board에 올림
		targetFacil.PlaceTileOnBoard(targetFacil.PossibleCamp);

		// 2. TileSpace에 기록
		_tileSpaces.Find(item => item.PurchasableFacilTile?.UName == targetFacil.UName).BuyInnTile();

		// 3. CampData 해당 왼쪽 보드에 추가
		if (targetFacil.BelongingCamp == CampType.MOUNTAIN) // 현재 내 캠프가 산이면
		{
			LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshFacilTilesList();
		}
		else // CampType.SEASIDE
		{
			LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.RefreshFacilTilesList();
		}

		// 4. goal check
		RecordDataManager.Instance.CurThemeInfo.CheckGoal_ExpandTileSpace();

		// 5. 업적 체크
		Managers.Instance.Achievments.Check_ByExpandTiles();
	}

	// 인플레이스 타일 환불 - on refundable
	public void RefundFacilityTileInHand(RoomTile targetRoom)
	{
		// Only tiles whose space was bought this week can be refunded; the refund passes the
		// tile's camp and gold costs back with isBoughtThisWeek set.
		if (!targetRoom.RefTileSpace.HasBoughtThisWeek) { return; }

		LobbyManager.Instance.GetTokenForRefund(targetRoom.PossibleCamp, targetRoom.CostCampToken, targetRoom.CostGoldToken, isBoughtThisWeek: true);
		// The camp is read before ReturnTileToHand, and that stored value picks which camp list is
		// refreshed afterwards.
		CampType tempCamp = targetRoom.BelongingCamp;
		targetRoom.ReturnTileToHand();
		// The space is found by matching its currently set room tile's UName, after the tile has
		// been returned to the hand.
		_tileSpaces.Find(x => x.CurSetRoomTile?.UName == targetRoom.UName).RefundInnTile();
		if (tempCamp == CampType.MOUNTAIN)
		{
			LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshRoomTilesList();
		}
		else
		{
			LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.RefreshRoomTilesList();
		}

		// goal check
		RecordDataManager.Instance.CurThemeInfo.CheckGoal_ExpandTileSpace();
	}

	// 인플레이스 타일 환불 - on refundable
	public void RefundFacilityTileInHand(FacilTile targetFacil)
	{
		// Same guard and sequence as the room refund, but it refreshes the facility tile lists.
		if (!targetFacil.RefTileSpace.HasBoughtThisWeek) { return; }

		LobbyManager.Instance.GetTokenForRefund(targetFacil.PossibleCamp, targetFacil.CostCampToken, targetFacil.CostGoldToken, isBoughtThisWeek: true);
		// Stored before the return so the refresh targets the camp the facility was placed in.
		CampType tempCamp = targetFacil.BelongingCamp;
		targetFacil.ReturnTileToHand();
		_tileSpaces.Find(x => x.CurSetFacilTile?.UName == targetFacil.UName).RefundInnTile();
		// The facility refund refreshes the facility list.
		if (tempCamp == CampType.MOUNTAIN)
		{
			LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshFacilTilesList();
		}
		else
		{
			LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.RefreshFacilTilesList();
		}

		// goal check
		RecordDataManager.Instance.CurThemeInfo.CheckGoal_ExpandTileSpace();
	}
	#endregion

	// 인플레이스 Purchase Info
	public void RecordTileSpaceInfosForStage()
	{
		// Passes the current normal-mode spaces to RecordDataManager; both lobby init paths call
		// this last, after dormitory refunds and space rebuilding.
		RecordDataManager.Instance.RecordPurchasedInnTileInfos(_tileSpaces);
	}
	

	#region Init For Game Exe
	/// <summary>
	/// Stage entry does not run the dormitory step. The owned lists are rebuilt after the spaces so
	/// stage lookups see the tiles set on this week's spaces.
	/// </summary>
	public void InitOnEnterStage() // On Enter Stage
    {
		InitPurchaseInfoByRecordData();
		SetTileSpaces(false);
		MakeOwnedTilesList(isFreeMode:false);
	}

	/// <summary>
	/// Free mode builds its own space list and owned lists and does not read or merge purchase
	/// records.
	/// </summary>
	public void InitOnEnterStageFM() // On Enter Stage for FreeMode
	{
		SetTileSpacesFM();
		MakeOwnedTilesList(isFreeMode: true);
	}

	/// <summary>
	/// Rebuilds the owned lists from the existing free-mode spaces before both stage camps refresh
	/// their tile info for the new week.
	/// </summary>
	public void RefreshTilesListFmOnNextWeek() // FM - On Enter Next Week
    {
		MakeOwnedTilesList(isFreeMode: true);

		InnManagerOnStage.Instance.CampStat_Mou.UpdateTileInfosWhenNewWeekOnFM();
		InnManagerOnStage.Instance.CampStat_Sea.UpdateTileInfosWhenNewWeekOnFM();
	}

	/// <summary>
	/// The space count is fixed at 26 rather than taken from purchase records, using the same
	/// consecutive UID scheme as SetTileSpaces.
	/// </summary>
	private void SetTileSpacesFM()
	{
		_fmTileSpaces = new List<FM_TileSpace>();
		UnityEngine.Debug.Log("Set TileSpaces for FreeMode - Hard-coded");
		for (int i = 0; i < 26; i++)
		{
			TileSpaceData spaceData = TableDataManager.Instance.FindTileSpaceData(DIConstants.TileSpacesUID_First + i);
			_fmTileSpaces.Add(new FM_TileSpace().Init(spaceData));
		}
	}

	/// <summary>
	/// Creates new lists each time. Room spaces add their current room tile and other spaces add
	/// their current facility tile, and empty spaces add nothing.
	/// </summary>
	private void MakeOwnedTilesList(bool isFreeMode)
	{
		_ownedRooms = new List<RoomTile>();
		_ownedFacils = new List<FacilTile>();

		if (!isFreeMode)
		{
			foreach (var item in _tileSpaces)
			{
				if (item.IsRoomSpace)
				{
					if (item.CurSetRoomTile != null)
					{
						_ownedRooms.Add(item.CurSetRoomTile);
					}
				}
				else
				{
					if (item.CurSetFacilTile != null)
					{
						_ownedFacils.Add(item.CurSetFacilTile);
					}
				}
			}
		}
		else
		{
			foreach (var item in _fmTileSpaces)
            {
                if (item.IsRoomSpace)
                {
                    if (item.CurSetRoomTile != null)
                    {
                        _ownedRooms.Add(item.CurSetRoomTile);
                    }
                }
                else
                {
                    if (item.CurSetFacilTile != null)
                    {
						_ownedFacils.Add(item.CurSetFacilTile);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Swaps in the tile now set on a free-mode space. Any owned tile at the same position and camp
	/// is removed first, then the space's tile is added if it is not null and not already listed.
	/// </summary>
	public void AddOwnedInnTileLists_ConitnueFM(FM_TileSpace refTileSpace)
	{
		if (refTileSpace.IsRoomSpace)
		{
			RoomTile removeTarget = _ownedRooms.Find(x => x.PosIndex == refTileSpace.PosIndex && x.BelongingCamp == refTileSpace.CampType);
			if (removeTarget != null)
			{
				_ownedRooms.Remove(removeTarget);
			}

			if (refTileSpace.CurSetRoomTile != null && !_ownedRooms.Contains(refTileSpace.CurSetRoomTile))
			{
				_ownedRooms.Add(refTileSpace.CurSetRoomTile);
			}
		}
		else
		{
			FacilTile removeTarget = _ownedFacils.Find(x => x.PosIndex == refTileSpace.PosIndex && x.BelongingCamp == refTileSpace.CampType);
			if (removeTarget != null)
			{
				_ownedFacils.Remove(removeTarget);
			}

			if (refTileSpace.CurSetFacilTile != null && !_ownedFacils.Contains(refTileSpace.CurSetFacilTile))
			{
				_ownedFacils.Add(refTileSpace.CurSetFacilTile);
			}
		}
	}
	#endregion

	#region Get TileSpace
	/// <summary>
	/// Room priority: a room already reserved for this visitor, then a special-guest room type
	/// outside free mode, then a free suite for visitors who want one, then a grade-weighted draw.
	/// Returns null when none qualifies.
	/// </summary>
	public RoomTile FindEmptyRoom(CharacterInStage visitor, PeriodOfDay thisPeriod)
	{
		RoomTile emptyRoom = null;

		// Reservations from PickVisitorForReservedRoomForStory are used up here: the spawn ID is
		// removed from the room once it is handed out.
		if (_ownedRooms.Exists(item => item.ReservedSpawnIDs.Contains(visitor.SpawnID)))
        {
			emptyRoom = _ownedRooms.Find(item => item.ReservedSpawnIDs.Contains(visitor.SpawnID));
			emptyRoom?.RemoveReservedSpawnID(visitor.SpawnID);
			return emptyRoom;
        }

		if (!_isFreeMode)
        {
			// A result of RoomType.NONE means no special room type is asked for. When a type is
			// asked for but no owned room suits it, the search moves on to the suite and grade
			// steps.
			RoomType reservedRoomType = (RoomType)InnEventManager.Instance.GetRoomTypeForSpecialGuest(visitor);

			if (reservedRoomType != RoomType.NONE)
            {
				emptyRoom = _ownedRooms.Find(item => item.IsEmptyForSpecRoomType((int)reservedRoomType, visitor));

				if (emptyRoom != null)
				{
					return emptyRoom;
				}
				Debug.Log($"### 원하는 방 배정 불가 - [{emptyRoom?.UID}]{emptyRoom?.L10N_Name} / {visitor.CharName}({reservedRoomType})");
			}
		}

		// Only the first suitable suite is taken; the grade-weighted draw below never offers SUITE
		// rooms.
		if (visitor.WantSuite && _ownedRooms.Exists(item => item.IsEmptyForSpecRoomType((int)RoomType.SUITE, visitor)) )
        {
			emptyRoom = _ownedRooms.Find(item => item.IsEmptyForSpecRoomType((int)RoomType.SUITE, visitor));
			Debug.Log($"### 호화객실 배정 - [{emptyRoom.UID}]{emptyRoom.L10N_Name} / {visitor.CharName} ({emptyRoom.RoomType})");
			return emptyRoom;
        }

		emptyRoom = SelectRoomByUnitGrade(visitor);

		return emptyRoom;
	}

	/// <summary>
	/// Places story room reservations for stage numbers 19, 20 and 36 outside free mode. Other
	/// stages, or missing rooms, leave every room unreserved.
	/// </summary>
	public void PickVisitorForReservedRoomForStory(List<CharacterInStage> allCandidates)
	{
		if (StageView.Instance.IsFreeMode) { return; }

		int curStageNumber = StageManager.Instance.CurWeekInitData.stageNumber;
		switch (curStageNumber)
		{
			// The first two-capacity mountain room is reserved for both named visitors if they are
			// among the candidates.
			case 19 or 20:
				RoomTile twin_mou = _ownedRooms.Find(item => item.Capacity == 2 && item.BelongingCamp == CampType.MOUNTAIN);
				if (twin_mou == null) { Debug.Log("Not Valid Room For Stage 19 or 20"); return; }

				foreach (var item in allCandidates)
				{
					if (item.UName == "chestnutR02_Chap" || item.UName == "chestnutU01_Chap")
					{
						twin_mou.RecordSpawnIDForReserveingRoom(item.SpawnID);
					}
				}

				break;
			case 36:
				// Stage 36 reservations happen only if at least one candidate has HasImmune set.
				if (!allCandidates.Exists(item => item.HasImmune)) { return; }

				string[] spawnTargets = new[] { "frogU02_Chap", "cowU02_Chap", "lizardR02", "humanWarriorR01" };
				
				RoomTile twin_sea = _ownedRooms.Find(item => item.Capacity == 2 && item.BelongingCamp == CampType.SEASIDE);
				List<RoomTile> deluxes_sea = _ownedRooms.FindAll(item => item.BelongingCamp == CampType.SEASIDE && item.RoomType == RoomType.DELUXE);
				List<RoomTile> singles_sea = _ownedRooms.FindAll(item => item.BelongingCamp == CampType.SEASIDE && item.RoomType == RoomType.STANDARD && item.Capacity == 1);
				// This guard ensures the indexes below exist. With one deluxe room and one single,
				// the second target gets singles_sea[0]; with two deluxes it gets deluxes_sea[1].
				if (twin_sea == null || deluxes_sea.Count == 0 || (deluxes_sea.Count + singles_sea.Count) < 2) 
				{
					Debug.Log($"Not Valid Room For Stage 36 / twin-{twin_sea?.UID} / deluxeCount{deluxes_sea.Count} / stSingleCount{singles_sea.Count}"); 
					return; 
				}

				foreach (var item in allCandidates)
				{
					RoomTile reservedRoom;
					if (item.UName == spawnTargets[0])
					{
						reservedRoom = deluxes_sea[0];
					}
					else if (item.UName == spawnTargets[1])
					{
						reservedRoom = deluxes_sea.Count > 1 ? deluxes_sea[1] : singles_sea[0];
					}
					else if (item.UName == spawnTargets[2] || item.UName == spawnTargets[3])
					{
                        reservedRoom = twin_sea;
                    }
					else
					{
						continue;
					}

					reservedRoom.RecordSpawnIDForReserveingRoom(item.SpawnID);
				}

				break;
		}
	}

	/// <summary>
	/// Draws in two stages: first a room type weighted by the visitor's grade, then one room of
	/// that type picked uniformly. Because a type is counted once, three standard rooms and one
	/// deluxe room with equal weights give each type a 50% chance.
	/// </summary>
	private RoomTile SelectRoomByUnitGrade(CharacterInStage visitor)
	{
		List<RoomTile> elligibleRooms = new List<RoomTile>();
		RoomTile selectedRoom = null;

		// The weight array is indexed by the RoomType integer value, so its order must follow the
		// enum.
		int[] roomWeights = CommonMethods.GetRoomWeightsByUnitGrade((int)visitor.Grade); // 등급에 따른 객실 비율
		Dictionary<string, int> totalRoomWeights = new Dictionary<string, int>();

		foreach (var item in _ownedRooms)
		{
			// Eligible rooms are in the visitor's camp, not full, not ROYAL, SUITE or NONE, and
			// usable under the visitor's reservation state.
			if (visitor.Camp == item.BelongingCamp && !item.IsFull
				&& item.RoomType != RoomType.ROYAL && item.RoomType != RoomType.SUITE && item.RoomType != RoomType.NONE 
				&& item.CheckUsableWithNoReserved(visitor.SpawnID))
            {
				elligibleRooms.Add(item);
				if (!totalRoomWeights.ContainsKey(item.RoomType.ToString()))
				{
					// 이렇게 안하면 현재 내 근무married 4명 vs 일반3명 같은 경우 복도 객실이 없을 때 결혼부부가 일반 객실 추천해줌
					totalRoomWeights.Add(item.RoomType.ToString(), roomWeights[(int)item.RoomType]);
				}
			}
		}

		// Null here means no eligible room in this camp; FindEmptyRoom returns that null
		// unchanged.
		if (totalRoomWeights.Count == 0)
		{
			return selectedRoom;
		}
		else
		{
			// Unity's integer Random.Range excludes the upper bound. With weights {STANDARD:3,
			// DELUXE:1} the roll is 0–3: rolls 0–2 reach the running total 3 first and pick
			// STANDARD, and roll 3 picks DELUXE.
			int sumWeightRoomType = Random.Range(0, totalRoomWeights.Sum(item => item.Value));
			int accumulatedWeightRoomType = 0;
			RoomType drawedRoomType = RoomType.NONE;
			for (int i = 0; i < totalRoomWeights.Count; i++)
			{
				// Keys and values are walked through ElementAt on the same dictionary, so the
				// weight at index i and the type name parsed below belong to the same entry.
				accumulatedWeightRoomType += totalRoomWeights.Values.ElementAt(i);
				if (accumulatedWeightRoomType > sumWeightRoomType)
				{
					drawedRoomType = (RoomType)System.Enum.Parse(typeof(RoomType), totalRoomWeights.Keys.ElementAt(i));
					break;
				}
			}

			elligibleRooms = elligibleRooms.FindAll(item => item.RoomType == drawedRoomType);
			int randIndex = Random.Range(0, elligibleRooms.Count);
			selectedRoom = elligibleRooms[randIndex];

			return selectedRoom;
		}
	}

	/// <summary>
	/// Chooses where a visitor spends the current period. The tuple is (the chosen ID belongs to an
	/// owned facility, BuildID). The BuildID may be the visitor's check-in room when tutorial
	/// rules, a U_NOFACIL support effect, having no usable facility or the weighted draw send them
	/// there.
	/// </summary>
	public (bool, string) FindRoomOrFacilToBeUsedForStaying(CharacterInStage visitor, PeriodOfDay thisPeriod) // return값은 실질적으로 판단 불필요함
    {
		// Null or empty means no scripted rule; "NOFACIL" forces the room; "MUSTFACIL" keeps the
		// draw but removes the room option; any other string names the facility BuildID to use.
		string tutorBuildID = FindFacilityToBeUsedByTutorial(visitor, thisPeriod);
		if (!string.IsNullOrEmpty(tutorBuildID)) 
		{
			if (tutorBuildID != "NOFACIL" && tutorBuildID != "MUSTFACIL") // 특정 시설 지정
			{
				return (_ownedFacils.Exists(x => x.BuildID == tutorBuildID), tutorBuildID);
			}
			else
			{
				if (tutorBuildID == "NOFACIL") // 객실로 강제 - "room_" build추가 구조라 RoomTile도 체크해야함
				{
					return (false, FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp).BuildID);
                }
			}
		}

		// A U_NOFACIL support effect on the visitor sends them to their room before any facility
		// weighting.
		var checkNofacilSupport = visitor.ActionController.SupFXsOnUnit
			.Exists(x => x.SupType == SupportType.U_NOFACIL);
		if (checkNofacilSupport)
		{
			return (false, FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp).BuildID);
		}

		Dictionary<string, int> candidates = new();
		var elligibleFacilTiles = _ownedFacils.FindAll(x => x.CanUseFacil(visitor.Camp));
		// 방문자가 남은 것 중 가장 적은 시설로 이동
		if (elligibleFacilTiles.Count > 0L)
		{
			// Only facilities with the fewest visitors this period stay candidates. If counts are
			// 2, 0 and 0, the two empty ones enter with their own weights.
			int curVisitorMin = elligibleFacilTiles.Min(item => item.CurVisitorCount(thisPeriod));
			var curMinTileList = elligibleFacilTiles.FindAll(x => x.CurVisitorCount(thisPeriod) == curVisitorMin);
			
			// The facility type currently selling Anise is left out of the least-visited filter
			// above and handled on its own below.
			FacilityType refFacilForAniseCB = InnManagerOnStage.Instance.AniseEventCon.FacilTypeOfSellingAnise;
            foreach (var item in curMinTileList)
            {
	            if (item.FacilityType != refFacilForAniseCB)
	            {
		            candidates.Add(item.BuildID, item.Weight);
	            }
            }

			if (elligibleFacilTiles.Exists(x => x.FacilityType == refFacilForAniseCB))
			{
				FacilTile targetAniseCB = elligibleFacilTiles.Find(x => x.FacilityType == refFacilForAniseCB);
				int sumWeightAmongFacils = candidates.Values.Sum();
				// The Anise facility gets twice the sum of the other candidates' weights, or twice
				// its own weight when that sum is 0. With candidates 4 and 6 it enters at 20, so
				// it wins two times in three.
				if (sumWeightAmongFacils == 0)
				{
					sumWeightAmongFacils = targetAniseCB.Weight;
				}
				candidates.Add(targetAniseCB.BuildID, sumWeightAmongFacils*2);
			}
		}
		else
		{
			RoomTile room = FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
			return (false, room.BuildID);
		}

		// 이벤트에 의한 시설 강제 또는 페너티 50% 전에 그냥 방으로 - "room_" build추가 구조라 RoomTile도 체크해야함
		if (!(tutorBuildID == "MUSTFACIL" || visitor.ReachPity))
		{
			// Unless the visitor is forced into a facility or has reached pity, their check-in
			// room is added at half the candidate total. Candidates summing 30 give the room 15, a
			// one-in-three chance.
			RoomTile roomTileByVisitor = FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
			int weight = candidates.Sum(x => x.Value);
			weight = (int)(weight * 0.5f); // 객실에 머물 가중치 - 시설 가중치 합의 절반
			candidates.Add(roomTileByVisitor.BuildID, weight);
		}

		// Same exclusive-bound cumulative draw as the room-type pick; the first entry whose
		// running total passes the roll wins.
		int sumWeight = Random.Range(0, candidates.Sum(x => x.Value));
		int accumulatedWeight = 0;
		string drawedBuildID = null;
		for (int i = 0; i < candidates.Count; i++)
		{
			accumulatedWeight += candidates.Values.ElementAt(i);
			if (accumulatedWeight > sumWeight)
			{
				drawedBuildID = candidates.Keys.ElementAt(i);
				break;
			}
		}
		// The boolean is true only when the drawn BuildID belongs to an owned facility; drawing
		// the room yields false.
		return (_ownedFacils.Exists(x => x.BuildID == drawedBuildID), drawedBuildID);
	}

	/// <summary>
	/// Returns null when no tutorial is needed, so normal selection runs. Otherwise routing is
	/// keyed on the current week code, visitor name, turn count and period of day, and unmatched
	/// week codes defer to InnEventManager's special-guest routing.
	/// </summary>
	private string FindFacilityToBeUsedByTutorial(CharacterInStage visitor, PeriodOfDay thisPeriod) // return string.empty면 일반 인공지능 수행, 만약 방을 지정하고 싶으면 이 함수는 꼭다른 TRUE이벤트 처리 다음에 와야함. isTutorAct 체크하는게 Random이전에 실행되도록 필히
    {
		if (!NeedsTutorial) { return null; }

		string weekCode = RecordDataManager.Instance.CurWeekCode;
		FacilTile facil_0;

		switch (weekCode)
		{
			case "theme01_stage01":
				#region theme01_stage01
				// Before turn 10 this week sends every visitor to their room. From turn 10, until
				// event w01_stage_t14b has occurred, the visitor's camp cafe is chosen, and
				// finding one triggers that event and queues dialogue for the next turn.
				if (StageManager.Instance.TurnCount >= 10)
				{
					if (!StageManager.Instance.IsOccuredEvent("w01_stage_t14b"))
					{
						FacilTile targetCB = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
						if (targetCB != null)
						{
							InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t14b");
							StageManager.Instance.PushSpecDiagEventToTimeTable("w01_stage_t14", StageManager.Instance.TurnCount + 1);
						}

						return targetCB?.BuildID;
					}
				}
				else
				{
					// Forcing rooms is what keeps visitors out of facilities during the early
					// turns of this stage.
					return "NOFACIL";
				}
				#endregion

				// Reached when the cafe event has already occurred, giving null and normal
				// facility selection.
				break;
			case "theme05_stage01":
				if (visitor.UName == "chestnutR02_Chap")
				{
					if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.MIDDAY)
					{
						facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
					}
					else if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.EVENING)
					{
						facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.TAVERN);
					}
					else if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
					{
						facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
					}
					else
					{
						return "NOFACIL";
					}

					return facil_0.BuildID;
				}
				
				break;
			case "theme05_stage02":
				if (visitor.UName == "chestnutU01_Chap")
				{
					if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
					{
						facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
					}
					else
					{
						return "NOFACIL";
					}

					return facil_0.BuildID;
				}

				break;
			case "theme05_stage03":
				if (visitor.UName == "chestnutR02_Chap")
				{
					// Only turns 8 and 12 route this visitor to a facility; every other turn
					// forces the room.
					if (StageManager.Instance.TurnCount == 8)
					{
						facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.TAVERN);
					}
					else if (StageManager.Instance.TurnCount == 12)
					{
						facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
					}
					else
					{
						return "NOFACIL";
					}

					return facil_0.BuildID;
				}
                else if (visitor.UName == "chestnutU01_Chap")
                {
                    // Turns 6, 7, 8 and 12 pick restaurant, cafe, tavern and cafe in that order;
                    // other turns force the room.
                    if (StageManager.Instance.TurnCount == 6)
                    {
                        facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.RESTRAUNT);
                    }
                    else if (StageManager.Instance.TurnCount == 7)
                    {
                        facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                    }
                    else if (StageManager.Instance.TurnCount == 8)
                    {
                        facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.TAVERN);
                    }
					else if (StageManager.Instance.TurnCount == 12)
					{
						facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
					}
					else
					{
						return "NOFACIL";
					}

					return facil_0.BuildID;
				}

				break;
			case "theme05_stage04":
				if (visitor.UName == "chestnutR02_Chap" || visitor.UName == "chestnutU01_Chap")
				{
					if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
					{
						facil_0 = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
					}
					else
					{
						return "NOFACIL";
					}

					return facil_0.BuildID;
				}

				break;
			case "theme11_stage02":
				if (visitor.UName == "chestnutU01_Chap")
				{
					return "NOFACIL";
				}

				break;
			default:
                {
					// Every week code without a case here passes its result straight through,
					// which may be any of the return forms above.
					return InnEventManager.Instance.GetUsingFacilBuildIDBySpecaiGuest(visitor);
                }
		}

		// Named visitors outside the conditions of their case fall through to null and normal
		// selection.
		return null;
	}
	#endregion

	#region Visitor/Facility
	/// <summary>
	/// Returns RoomType.NONE, with a log line, when no owned room sits at that position in that
	/// camp.
	/// </summary>
	public RoomType GetRoomTypeByPosIndex(int posIndex, CampType camp)
	{
		RoomType refRoomType;
		if (!_ownedRooms.Exists(x => x.BelongingCamp == camp && x.PosIndex == posIndex))
		{
			Debug.Log($"Not Owned Tile - posindex:{posIndex:D2} ({camp})");
			return RoomType.NONE;
		}
		refRoomType = _ownedRooms.Find(x => x.BelongingCamp == camp && x.PosIndex == posIndex).RoomType;
		return refRoomType;
	}

	public bool HasSuite(CampType camp)
		=> _ownedRooms.Exists(x => x.BelongingCamp == camp && x.RoomType == RoomType.SUITE);

	/// <summary>
	/// Looks only at the first suite found in the camp and reports whether it has guests on this
	/// day.
	/// </summary>
	public bool HasGuestOnSuite(CampType camp)
    {
		if (!HasSuite(camp)) { return false; }
		else
        {
			RoomTile suiteTile = _ownedRooms.Find(x => x.BelongingCamp == camp && x.RoomType == RoomType.SUITE);
			return suiteTile.HasGuestsOnThisDay;
		}
	}

	/// <summary>
	/// Clears visitor records on each owned tile object itself, since other holders reference those
	/// same objects; the lists keep their entries.
	/// </summary>
	public void ClearVisitInfosForQuickLoad() // 주의 : 현재 싱글톤 인스턴스의 관리 데이터를 삭제하는 것임!
    {
		// ownedTiles는 참조중인 것과 연결되어있으므로 lists를 순회해야 사라짐
		for (int i = 0; i < _ownedRooms.Count; i++)
		{
			_ownedRooms[i].ClearVisitorsRecord();
		}
		for (int i = 0; i < _ownedFacils.Count; i++)
		{
			_ownedFacils[i].ClearVisitorsRecord();
		}
	}

	/// <summary>
	/// A null spawn ID is ignored; otherwise every owned facility is asked to cancel that visitor's
	/// current-period use.
	/// </summary>
	public void CancelUsingFacilByVisitor(string spawnID)
	{
		if (spawnID == null) { return; }
		foreach (var facil in _ownedFacils)
		{
			facil.CancelUsingCurPeriod(spawnID);
		}
	}

	/// <summary>
	/// Each list is emptied from the end, and each slot is set to null before it is removed by index. Null entries
	/// are skipped, so they stay in the list.
	/// </summary>
	public void ClearAllFacilityTiles()
	{
		#region Remove _tileSpaces & _ownedFacils
		var spaces = _tileSpaces?.Count ?? 0;
		while (spaces > 0)
        {
			var tileSpace = _tileSpaces[--spaces];
			if (tileSpace != null)
            {
				_tileSpaces[spaces] = null;
				_tileSpaces.RemoveAt(spaces);
            }
        }

		var fmSpaces = _fmTileSpaces?.Count ?? 0;
        while (fmSpaces > 0)
		{
			var fmSpace = _fmTileSpaces[--fmSpaces];
			if (fmSpace != null)
			{
				_fmTileSpaces[fmSpaces] = null;
				_fmTileSpaces.RemoveAt(fmSpaces);
			}
		}

		var ownedRooms = _ownedRooms?.Count ?? 0;
		while (ownedRooms > 0)
        {
			var ownedRoom = _ownedRooms[--ownedRooms];
			if (ownedRoom != null)
            {
				_ownedRooms[ownedRooms] = null;
				_ownedRooms.RemoveAt(ownedRooms);
            }
        }

		var ownedFacils = _ownedFacils?.Count ?? 0;
        while (ownedFacils > 0)
		{
			var ownedFacil = _ownedFacils[--ownedFacils];
			if (ownedFacil != null)
			{
				_ownedFacils[ownedFacils] = null;
				_ownedFacils.RemoveAt(ownedFacils);
			}
		}
        #endregion
    }
	#endregion

	#region Info Data
	/// <summary>
	/// Overwrites this space's entry in the shared dictionary with (OwnedStep, BoughtStep); a null
	/// space is logged and skipped.
	/// </summary>
	public void UpdatePurchasedInfos(TileSpace refSpace)
	{
		if (refSpace == null)
		{
			UnityEngine.Debug.Log($"Error - Not Valid TileSpace");
			return;
		}

		_purchaseInfoOnSpaces[refSpace.UName] = (refSpace.OwnedStep, refSpace.BoughtStep);
	}

	/// <summary>
	/// Builds the board across every camp, putting the purchasable tile in place of the current one
	/// wherever its UName matches the selection, so the preview reflects owning it.
	/// </summary>
	public string GetHpnCaseDataInfosAtTiles(string selectedTileUName, CampType camp)
    {
		List<RoomTile> tempRooms = new();
		List<FacilTile> tempFacils = new();
		foreach (var item in _tileSpaces)
        {
			if (item.IsRoomSpace)
            {
				if ((item.PurchasableRoomTile?.UName ?? "") == selectedTileUName)
				{
					tempRooms.Add(item.PurchasableRoomTile);
				}
				else if (item.CurSetRoomTile != null)
                {
					tempRooms.Add(item.CurSetRoomTile);
				}
			}
            else
            {
				if ((item.PurchasableFacilTile?.UName ?? "") == selectedTileUName)
				{
					tempFacils.Add(item.PurchasableFacilTile);
				}
				else if (item.CurSetFacilTile != null)
				{
					tempFacils.Add(item.CurSetFacilTile);
				}
			}
        }
		// Bed count is the sum of room capacities and feeds the facility probability calculation.
		int totalBedNum = tempRooms.Sum(x => x.Capacity);
		string result = "";

		float[] probFacils = GetFacilInfosInDayForUIInnBoard(totalBedNum, tempFacils);

		// Probabilities are indexed like tempFacils, so the text uses the selected facility's
		// share. Returns an empty string when no facility matches; a later match would replace an
		// earlier one.
		for (int i = 0; i < tempFacils.Count; i++)
        {
			if (tempFacils[i].UName != selectedTileUName) { continue; }

			result = tempFacils[i].GetHpnCaseDataInfosForInnBoard(probFacils[i]);
		}

		return result;
	}

	/// <summary>
	/// Estimates daily totals for one camp's board, swapping in the selected space's purchasable
	/// tile when one is offered this week.
	/// </summary>
	public AllFacilityInfoForInnBoard GetFacilityInfoStruct(string selectedSpaceName, CampType camp)
	{
		List<RoomTile> tempRooms = new();
		List<FacilTile> tempFacils = new();
		foreach (var item in _tileSpaces)
        {
			if (item.CampType == camp)
            {
				if (item.IsRoomSpace)
				{
					if (item.UName == selectedSpaceName)
					{
						// When nothing is offered this week, the current tile is added even if it
						// is null.
						if (item.HasPurchasableThisWeek)
						{
							tempRooms.Add(item.PurchasableRoomTile);
						}
						else
						{
							tempRooms.Add(item.CurSetRoomTile);
						}
					}
					else if (item.CurSetRoomTile != null)
					{
						tempRooms.Add(item.CurSetRoomTile);
					}
				}
				else
				{
					if (item.UName == selectedSpaceName)
					{
						if (item.HasPurchasableThisWeek)
						{
							tempFacils.Add(item.PurchasableFacilTile);
						}
						else
						{
							tempFacils.Add(item.CurSetFacilTile);
						}
					}
					else if (item.CurSetFacilTile != null)
					{
						tempFacils.Add(item.CurSetFacilTile);
					}
				}
            }
        }
		int totalBedNum = tempRooms.Sum(x => x.Capacity);
		// Each room adds fame per bed; each facility adds its fame once per bed in the camp. Two
		// rooms of capacity 2 with fame 3, plus one facility with fame 5, give 12 + 20 = 32.
		int totalFameInDay = tempRooms.Sum(x => x.GetExpectedValue_Fame*x.Capacity) + tempFacils.Sum(x => x.GetExpectedValue_Fame * totalBedNum);
		int totalBaseChargePerDay = tempRooms.Sum(x => x.GetExpectedValue_Charge * x.Capacity);
		int totalAbilOperPerDay = tempRooms.Sum(x => x.GetExpectedValue_Oper * x.Capacity);
		int totalAbilServPerDay = tempRooms.Sum(x => x.GetExpectedValue_Serv * x.Capacity);
		int totalAbilFoodPerDay = tempRooms.Sum(x => x.GetExpectedValue_Food * x.Capacity);
		string totalHpnCaseDataInfos = "";

		// Facility income and ability values are weighted by each facility's usage probability and
		// then scaled by beds × 3. Probability 0.3 and charge 10 give 3; with 4 beds that becomes
		// 36.
		float[] probFacils = GetFacilInfosInDayForUIInnBoard(totalBedNum, tempFacils);
		float incomeResult = 0.0f;
		float[] abilResults = new float[3];
		for (int i = 0; i < tempFacils.Count; i++)
		{
			incomeResult += probFacils[i] * tempFacils[i].GetExpectedValue_Charge;
			abilResults[0] += probFacils[i] * tempFacils[i].GetExpectedValue_Oper;
			abilResults[1] += probFacils[i] * tempFacils[i].GetExpectedValue_Serv;
			abilResults[2] += probFacils[i] * tempFacils[i].GetExpectedValue_Food;
			
			if (i != 0)
			{
				totalHpnCaseDataInfos += DIConstants.SeparatorChar;
			}
			totalHpnCaseDataInfos += tempFacils[i].GetHpnCaseDataInfosForInnBoard(probFacils[i]);
		}

		// bedNum, multiplyNum
		incomeResult = incomeResult * totalBedNum * 3;
		for (int i = 0; i < abilResults.Length; i++)
		{
			abilResults[i] = abilResults[i] * totalBedNum * 3;
		}

		// The scaled facility amounts are cut to int before they are added to the room totals.
		totalBaseChargePerDay += (int)incomeResult;
		totalAbilOperPerDay += (int)abilResults[0];
		totalAbilServPerDay += (int)abilResults[1];
		totalAbilFoodPerDay += (int)abilResults[2];




		return new AllFacilityInfoForInnBoard()
        {
			TotalBedNum = totalBedNum,
			TotalIncomeInDay = totalBaseChargePerDay,
			TotalFameInDay = totalFameInDay, // 하나의 시설에서 각각의 투숙객이 받는 명성 * 3 시간에 방문
			TotalAbilExpOperOnDay = totalAbilOperPerDay,
			TotalAbilExpServOnDay = totalAbilServPerDay,
			TotalAbilExpFoodOnDay = totalAbilFoodPerDay,
			AllHpnCaseDataInfos = totalHpnCaseDataInfos,
		};
	}

	/// <summary>
	/// Each facility gets the capped base usage chance times its share of the total weight. If the
	/// base were 60 and weights were 1 and 3, the results would be 0.15 and 0.45.
	/// </summary>
	private float[] GetFacilInfosInDayForUIInnBoard(int roomCapSum, List<FacilTile> refFacilTiles)
    {
		float[] probList = new float[refFacilTiles.Count];
		
		int probUsingFacil = DIConstants.DefaultProb_UsingFacil;
		int bonusProb = 0; // For Bonus Effects
		// Bonus is 0 here, so the cap of 100 limits the base chance only.
		int actualProbUsingFacil = System.Math.Min(100, probUsingFacil + bonusProb);

		int weightSumAmongFacils = refFacilTiles.Sum(x => x.Weight);

		// roomCap * visitor 3명 (1명당 유동 3회) - 애니스 제외
		for (int i = 0; i < probList.Length; i++)
        {
			probList[i] = actualProbUsingFacil * 0.01f * ((float)refFacilTiles[i].Weight / (float)weightSumAmongFacils);
		}

		return probList;
	}
	#endregion

	#region Get Owned Tiles
	/// <summary>
	/// Uses the owned list once a stage has built it; before that, as in the lobby, it gathers set
	/// room tiles from the camp's spaces. Either way the result is a new list sorted by UID.
	/// </summary>
	public List<RoomTile> RoomTilesOnBoardOrderByUID(CampType targetCamp)
	{
		if (_ownedRooms != null)
		{
			return _ownedRooms.FindAll(x => x.BelongingCamp == targetCamp).OrderBy(j => j.UID).ToList();
		}
		else
		{
			List<RoomTile> temp = new();

			foreach (var item in _tileSpaces)
			{
				if (item.CampType == targetCamp)
				{
					RoomTile targetTile = item.CurSetRoomTile;
					if (targetTile != null)
					{
						temp.Add(targetTile);
					}
				}
			}

			return temp.OrderBy(j => j.UID).ToList();
		}
	}
	
	public List<FacilTile> FacilTilesOnBoardOrderByUID(CampType targetCamp)
	{
		if (_ownedFacils != null)
		{
			return _ownedFacils.FindAll(x => x.BelongingCamp == targetCamp).OrderBy(j => j.UID).ToList();
		}
		else
		{
			List<FacilTile> temp = new();

			foreach (var item in _tileSpaces)
			{
				if (item.CampType == targetCamp)
				{
					FacilTile targetTile = item.CurSetFacilTile;
					if (targetTile != null)
					{
						temp.Add(targetTile);
					}
				}
			}

			return temp.OrderBy(j => j.UID).ToList();
		}
	}

	/// <summary>
	/// True if any space reports a tile newly unlocked this week.
	/// </summary>
	public bool HasNewUnlockedInnTile => _tileSpaces.Exists(x => x.HasNewUnlockedOnThisWeek);
	public List<FacilTile> GetNewUnlockedFacilTiles(CampType targetCamp)
	{
		List<FacilTile> result = new();

		foreach (var item in _tileSpaces)
		{
			if (item.CampType == targetCamp)
			{
				FacilTile tempTile = item.NewUnlockedFacilTileOnThisWeek;
				if (tempTile != null)
				{
					result.Add(tempTile);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Both lists are built fresh on each access from tiles with guests or visitors in the current
	/// period.
	/// </summary>
	public List<RoomTile> GetStayingRoomsOnCurPeriod => _ownedRooms.FindAll(x => x.HasGuestsStayingOnCurPeriod);
	public List<FacilTile> GetBeUsedFacilsOnCurPeriod => _ownedFacils.FindAll(x => x.HasVisitorsOnCurPeriod);
	/// <summary>
	/// Position 12 is skipped and only mountain and seaside spaces count; any of those without a
	/// current tile makes this false.
	/// </summary>
	public bool IsAllExpanded
    {
		get
		{
			foreach (var item in _tileSpaces)
			{
				if (item.PosIndex == 12) { continue; }

				if (item.CampType == CampType.MOUNTAIN || item.CampType == CampType.SEASIDE)
				{
					if (!item.HasCurInnTile)
					{
						return false;
					}
				}
			}

			return true;
		}
    }
	
	/// <summary>
	/// Same skips as IsAllExpanded, but each counted space must report IsMaxBought.
	/// </summary>
	public bool IsAllUpgradedMAX
    {
		get
        {
			foreach (var item in _tileSpaces)
			{
				if (item.PosIndex == 12) { continue; }

				if (item.CampType == CampType.MOUNTAIN || item.CampType == CampType.SEASIDE)
				{
					if (!item.IsMaxBought)
					{
						return false;
					}
				}
			}

			return true;
		}
    }
	#endregion

	#region isBulding(Owned)
	private bool HasGuestsInFacilOnCurPeriod(CampType targetCamp)
	{
		return _ownedFacils.Exists(x => (x.BelongingCamp == targetCamp) && x.HasVisitorsOnCurPeriod);
	}

	/// <summary>
	/// The period comes from StageManager or FM_StageManager according to the free-mode flag.
	/// </summary>
	private bool HasGuestsStayingOnCurPeriod(CampType targetCamp)
	{
		return _ownedRooms.Exists(x => (x.BelongingCamp == targetCamp) && x.HasGuestsStaying(CurPeriod));
	}

	/// <summary>
	/// Each facility's value is rounded up before it is added, so 2.1 and 2.1 sum to 6 rather than
	/// 4. The running total is held in a byte.
	/// </summary>
	public byte GetAllFacilFameByEnterInn(int intCamp, float fameRatio)
    {
		byte allFacilsFameSum = 0;
		foreach (var item in _ownedFacils.FindAll(x => (int)x.BelongingCamp == intCamp))
        {
			// Ceiling도 착한 수치기 때문에 항상 조금 많이 줌
			allFacilsFameSum += (byte)Mathf.Ceil(item.SetAndGetFameValueWithinRangeByEnterInn * fameRatio);
		}

		return allFacilsFameSum;
	}

	/// <summary>
	/// True if any space reports having bought the tile with this name.
	/// </summary>
	public bool IsOwnedOrBought(string uName)
	{
		foreach (var item in _tileSpaces)
		{
			if (item.HasBoughtTile(uName))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True if any space reports buying a tile with this name this week.
	/// </summary>
	public bool IsBoughtOnThisWeek(string uName)
	{
		foreach (var item in _tileSpaces)
		{
			if (item.HasBoughtSameTileOnThisWeek(uName))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts a space as expanded once its bought or owned step is above zero.
	/// </summary>
	public bool IsExpanded(int tilePos, CampType camp) //오른클릭 sort tags에서 사용
	{
		return _tileSpaces.Exists(x => (x.PosIndex == tilePos) && (x.CampType == camp) && (x.BoughtStep > 0 || x.OwnedStep > 0));
	}

	/// <summary>
	/// Expandable means not yet expanded and offering a tile this week. With checkCost, only camp
	/// and gold tokens are checked, not fame or ability requirements.
	/// </summary>
	public bool IsExpandable(int tilePos, CampType camp, bool checkCost)
    {
		if (IsExpanded(tilePos, camp))
        {
			return false;
        }

		var tilespace = _tileSpaces.Find(x => (x.PosIndex == tilePos) && (x.CampType == camp) && x.HasPurchasableThisWeek);
		if (tilespace == null)
        {
			return false;
		}

		if (!checkCost)
        {
			return true;
		}

		if (tilespace.IsRoomSpace)
        {
			if (HasEnoughCampTokenToBuy(tilespace.PurchasableRoomTile) && HasEnoughAllTokenToBuy(tilespace.PurchasableRoomTile))
            {
				return true;
            }
			else
            {
				return false;
            }
		}
		else
        {
			if (HasEnoughCampTokenToBuy(tilespace.PurchasableFacilTile) && HasEnoughAllTokenToBuy(tilespace.PurchasableFacilTile))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	public bool IsJustOpened(string uName)
	{
		foreach (var item in _tileSpaces)
		{
			if (item.IsJustOpenedWithName(uName))
			{
				return true;
			}
		}

		return false;
	}
	#endregion

	#region Find Owned
	/// <summary>
	/// Null or empty names return null. Once owned lists exist they are searched; otherwise the set
	/// facility tiles on the spaces are scanned.
	/// </summary>
	public FacilTile FindFacilTileOnBoard(string uName)
	{
		if (string.IsNullOrEmpty(uName)) { return null; }

		if (_ownedFacils != null)
		{
			return _ownedFacils.Find(x => x.UName == uName);
		}
		else
		{
			foreach (var item in _tileSpaces)
			{
				if (!item.IsRoomSpace)
				{
					if ((item.CurSetFacilTile?.UName ?? "") == uName)
					{
						return item.CurSetFacilTile;
					}
				}
			}
			return null;
		}		
	}

	public FacilTile FindTacilTileOnBoard(CampType camp, int posIndex)
	{
		if (_ownedFacils != null)
		{
			return _ownedFacils.Find(x => x.BelongingCamp == camp && x.PosIndex == posIndex);
		}
		else
		{
			foreach (var item in _tileSpaces)
			{
				if (!item.IsRoomSpace && (item.CampType == camp))
				{
					// A space with no facility tile maps to -1, so it never matches a real
					// position index.
					if ((item.CurSetFacilTile?.PosIndex ?? -1) == posIndex)
					{
						return item.CurSetFacilTile;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Room version of the name lookup, with the same owned-list preference and space fallback.
	/// </summary>
	public RoomTile FindRoomTileOnBoard(string uName)
	{
		if (string.IsNullOrEmpty(uName)) { return null; }

		if (_ownedRooms != null)
		{
			return _ownedRooms.Find(x => x.UName == uName);
		}
		else
		{
			foreach (var item in _tileSpaces)
			{
				if (item.IsRoomSpace)
				{
					if ((item.CurSetRoomTile?.UName ?? "") == uName)
					{
						return item.CurSetRoomTile;
					}
				}
			}
			return null;
		}
	}

	public RoomTile FindRoomTileOnBoard(CampType camp, int posIndex)
	{
		if (_ownedRooms != null)
		{
			return _ownedRooms.Find(x => x.BelongingCamp == camp && x.PosIndex == posIndex);
		}
		else
        {
			foreach (var item in _tileSpaces)
			{
				if (item.IsRoomSpace && (item.CampType == camp))
				{
					if ((item.CurSetRoomTile?.PosIndex ?? -1) == posIndex)
					{
						return item.CurSetRoomTile;
					}
				}
			}
			return null;
        }
	}

	/// <summary>
	/// These stage lookups search only the owned lists, so they need MakeOwnedTilesList to have
	/// run.
	/// </summary>
	public RoomTile FindRoomTileAtStage(string buildID) => _ownedRooms.Find(x => x.BuildID == buildID);

	public RoomTile FindRoomTileAtStage(sbyte spacePos, int intCamp) => _ownedRooms.Find(x => (int)x.BelongingCamp == intCamp && x.PosIndex == spacePos);


	public FacilTile FindFacilTileAtStage(string buildID) => _ownedFacils.Find(x => x.BuildID == buildID);

	public FacilTile FindFacilTileAtStage(sbyte spacePos, int intCamp) => _ownedFacils.Find(x => (int)x.BelongingCamp == intCamp && x.PosIndex == spacePos);


	/// <summary>
	/// These read the space directly, so the returned tile can be null for an empty space.
	/// </summary>
	public RoomTile FindRoomTileOnBoard(int posIndex, CampType camp) => _tileSpaces.Find(x => (x.PosIndex == posIndex) && (x.CampType == camp)).CurSetRoomTile;
	public FacilTile FindFacilTileOnBoard(int posIndex, CampType camp) => _tileSpaces.Find(x => (x.PosIndex == posIndex) && (x.CampType == camp)).CurSetFacilTile;
	public TileSpace FindTileSpaceForUIInnBoard(int posIndex, CampType camp) => _tileSpaces.Find(x => (x.PosIndex == posIndex) && (x.CampType == camp));
	#endregion

	/// <summary>
	/// False when spaces have not been built; otherwise asks each space for the given skill UID.
	/// </summary>
	public bool HasTileSpaceIncludedBonusSkill(int skillUID)
    {
		if (_tileSpaces == null) { return false; }

		return _tileSpaces.Exists(x => x.HasBonusSkillOnThisSpace(skillUID));
	}
	
	/// <summary>
	/// Returns 0 in free mode; otherwise adds the bonus worker count of that type from every space.
	/// </summary>
	public int GetSumOfTileSpaceIncludedBonusWorker(int intWorkerType)
    {
		int result = 0;
		if (!_isFreeMode)
        {
			foreach (var item in _tileSpaces)
            {
				result += item.GetCountBonusWorkerOnThisSpace(intWorkerType);
			}
		}

		return result;
	}

	public bool HasFacilTileOrHigher(FacilitySubType specFacilSubType, CampType specCamp)
    {
		// A result of -1 means the subtype has no related board position, so the answer is false.
		int refTilePos = CommonMethods.GetRelatedTilePosBySpecFacilSubType(specFacilSubType);
		if (refTilePos == -1) // panning
        {
			return false;
        }

		if (!_ownedFacils.Exists(x => (x.PosIndex == refTilePos) && (x.BelongingCamp == specCamp)))
		{
			return false;
		}

		// Comparison uses FacilitySubType ordering, so a tile of the asked subtype or any later
		// value in the enum counts.
		if (_ownedFacils.Find(x => (x.PosIndex == refTilePos) && (x.BelongingCamp == specCamp)).TileSubType >= specFacilSubType)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same lookup as HasFacilTileOrHigher, returning the tile's BuildID instead of true and null
	/// wherever that method returns false.
	/// </summary>
	public string GetFacilTileBuildIdOrHigher(FacilitySubType specFacilSubType, CampType specCamp)
	{
		int refTilePos = CommonMethods.GetRelatedTilePosBySpecFacilSubType(specFacilSubType);
		if (refTilePos == -1) // panning
		{
			return null;
		}

		var targetTile = _ownedFacils.Find(x => (x.PosIndex == refTilePos) && (x.BelongingCamp == specCamp));
		if (targetTile == null)
        {
			return null;
        }

		if (targetTile.TileSubType >= specFacilSubType)
		{
			return targetTile.BuildID;
		}

		return null;
	}

	public bool HasEnoughRoomsForUpgradeFameTier(string refUName, int refCount, bool excludeBoughtThisWeek)
    {
		if (_tileSpaces == null) { return false; }

		var refRoomData = TableDataManager.Instance.FindRoomTileData(refUName);
		if (refRoomData == null) { return false; }

		// Counts room spaces in the room data's camp that report the named room as bought or owned
		// for a fame-tier upgrade.
		int bought_owned_counter = _tileSpaces.Count(x => x.IsRoomSpace && x.CampType == refRoomData.campType
			&& x.IsBoughtOrOwnedForUpgaredFameTier(refUName));
		// Without the exclusion flag, reaching refCount is enough.
		if (!excludeBoughtThisWeek)
		{
			return bought_owned_counter >= refCount;
		}
		
		// Excluding boughts from now (already wards stacked on targets - activities)
		int bought_counter = _tileSpaces.Count(x => x.IsRoomSpace && x.CampType == refRoomData.campType
			&& x.IsBoughtThisWeekForUpgaredFameTier(refUName));

		if (bought_owned_counter < refCount)
		{
			return false;
		}

		// With the flag, the result is true only when the count reaches refCount and would fall
		// short without this week's purchases. For refCount 3: total 4 with 2 bought this week
		// gives 2 remaining, so true; total 4 with 1 bought this week leaves 3, so false.
		if (bought_owned_counter - bought_counter >= refCount) // 구매할 때 조건에 미리 체크하지만 이벤트 등으로 혹시나..
        {
			return false;
        }

		return true;
	}

	#region Properties
	/// <summary>
	/// Counts every owned room and facility, including any whose camp is NONE, which the two lists
	/// below leave out.
	/// </summary>
	public int NumberOfAllUnlockTiles => _ownedRooms.Count + _ownedFacils.Count;
	public List<FacilTile> AllFacilTilesOnBoard => _ownedFacils.FindAll(x => x.BelongingCamp != CampType.NONE);
	public List<RoomTile> AllRoomTilesOnBoard => _ownedRooms.FindAll(x => x.BelongingCamp != CampType.NONE);
	#endregion

	#region Dormitory 예외처리
	/// <summary>
	/// Runs in normal mode only when dormitories are split into rooms. It zeroes both dormitory
	/// spaces' steps in the local and recorded purchase info, and stores tokens refunded for each
	/// level reached.
	/// </summary>
	private void CloseDomitoryAndCalculateRefundTokens()
	{
		if (_isFreeMode)
		{
			return;
		}

		if (!CommonMethods.IsSplitIntoRoomInDormitory)
        {
			return;
        }

		string dormSeaName = "tileLocSea13";
		string dormMouName = "tileLocMou13";
		// Nothing changes when neither dormitory space has a step above zero.
		if (_purchaseInfoOnSpaces[dormSeaName].Item1 == 0 && _purchaseInfoOnSpaces[dormMouName].Item1 == 0)
		{
			// 업그레이드되지 않았음
			return;
		}
		int refundToken_DormitorySea = 0;
		int refundToken_DormitoryMou = 0;

		int sea13Step = _purchaseInfoOnSpaces[dormSeaName].Item1;
		int mou13Step = _purchaseInfoOnSpaces[dormMouName].Item1;
		// Both copies are reset so that the rebuilt spaces and later saves see the dormitories as
		// unbought.
		_purchaseInfoOnSpaces[dormSeaName] = ((sbyte)0, (sbyte)0);
		_purchaseInfoOnSpaces[dormMouName] = ((sbyte)0, (sbyte)0);
		RecordDataManager.Instance.PurchaseInfoOnSpaces[dormSeaName] = ((sbyte)0, (sbyte)0);
		RecordDataManager.Instance.PurchaseInfoOnSpaces[dormMouName] = ((sbyte)0, (sbyte)0);

		string[] dormSeaNames = { "dormitoryS_lv1", "dormitoryS_lv2", "dormitoryS_lv3" };
		string[] dormMouNames = { "dormitoryM_lv1", "dormitoryM_lv2", "dormitoryM_lv3" };

		// Step n refunds the camp-token costs of levels 1 to n; step 2 returns the lv1 cost plus
		// the lv2 cost.
		for (int i = 0; i < sea13Step; i++)
		{
			refundToken_DormitorySea += TableDataManager.Instance.FindRoomTileData(dormSeaNames[i]).costCampToken;
		}
		for (int i = 0; i < mou13Step; i++)
		{
			refundToken_DormitoryMou += TableDataManager.Instance.FindRoomTileData(dormMouNames[i]).costCampToken;
		}

		UnityEngine.Debug.Log($"refundToken Sea{sea13Step}-{refundToken_DormitorySea} Mou{mou13Step}-{refundToken_DormitoryMou}");

		_refundTokenNum_DormitoryS = refundToken_DormitorySea;
		_refundTokenNum_DormitoryM = refundToken_DormitoryMou;
	}

	/// <summary>
	/// Returns the stored refund for the camp and zeroes it, so a second call for the same camp
	/// returns 0; other camps return 0.
	/// </summary>
	public int GetRefundTokenNumForDormitory(CampType camp)
	{
		int tokenNum = 0;
		switch (camp)
		{
			case CampType.MOUNTAIN:
				{
					tokenNum = _refundTokenNum_DormitoryM;
					_refundTokenNum_DormitoryM = 0;
					break;
				}
			case CampType.SEASIDE:
				{
					tokenNum = _refundTokenNum_DormitoryS;
					_refundTokenNum_DormitoryS = 0;
					break;
				}
		}
		return tokenNum;
	}
	#endregion

	#region For Mightrance
	// FOR FM
    public void SetFreeModeFlag(bool isFreeMode)
    {
		// Both lobby init methods reset this to false, so free-mode callers set it after those.
		_isFreeMode = isFreeMode;
	}

	/// <summary>
	/// Returns -1 with a warning when spaces have not been built, rather than a count.
	/// </summary>
	public int NumberOfAllRoomSpace
    {
		get
        {
			if (_tileSpaces == null) { UnityEngine.Debug.Log($"Warning - NumberOfAllRoomSpace / TileSpace null"); return -1;  }

			return _tileSpaces?.FindAll(x => x.IsRoomSpace == true).Count ?? -1;	
		}
	}

	public int NumberOfAllFacilSpaceExceptSpring
    {
		get
        {
			if (_tileSpaces == null) { UnityEngine.Debug.Log($"Warning - NumberOfAllFacilSpace / TileSpace null"); return -1; }

			return _tileSpaces?.FindAll(x => x.IsRoomSpace == false && (x.CampType == CampType.MOUNTAIN || x.CampType == CampType.SEASIDE)).Count ?? -1;
		}
	}

	/// <summary>
	/// Counts spaces of the given kind and camp whose owned step has reached critStep.
	/// </summary>
	public int GetTileCounts_mGoal_Fixed(CampType camp, bool isRoom, sbyte critStep)
    {
		if (_tileSpaces == null) { UnityEngine.Debug.Log($"Warning - GetTileCounts_mGoal_Fixed / TileSpace null"); return -1; }

		return _tileSpaces.FindAll(x => x.CampType == camp && x.IsRoomSpace == isRoom && x.OwnedStep >= critStep).Count;
	}

	/// <summary>
	/// Counts spaces bought up to critStep but not yet owned at that step.
	/// </summary>
	public int GetTilesCounts_mGoal_Ready(CampType camp, bool isRoom, sbyte critStep)
	{
		if (_tileSpaces == null) { UnityEngine.Debug.Log($"Warning - GetTilesCounts_mGoal_Ready / TileSpace null"); return -1; }

		return _tileSpaces.FindAll(x => x.CampType == camp && x.IsRoomSpace == isRoom && x.BoughtStep >= critStep && x.OwnedStep < critStep).Count;
	}

	/// <summary>
	/// Tutorial routing never applies in free mode.
	/// </summary>
	private bool NeedsTutorial => !_isFreeMode && StageManager.Instance.NeedsTutorial;
	private PeriodOfDay CurPeriod
    {
		get
        {
			if (!_isFreeMode)
			{
				return StageManager.Instance.CurPeriodOfDay;
			}
			else
			{
				return FM_StageManager.Instance.CurPeriod;
			}
		}
    }


	/// <summary>
	/// Returns null outside free mode, even if free-mode spaces still exist.
	/// </summary>
	public FM_TileSpace FindFmTileSpace(int tilePos, CampType camp)
	{
		if (!_isFreeMode) { return null; }
		return _fmTileSpaces.Find(x => x.PosIndex == tilePos && x.CampType == camp);
	}
	#endregion

	/// <summary>
	/// Lists owned facilities when the owned list exists, otherwise facilities set on the spaces,
	/// with their bought step.
	/// </summary>
	public void ShowDebugLog_AllOwnedTiles()
	{
		string log = "### [All Owned Inn Tiles]";
		log += "\n - [FTiles] ";
		if (_ownedFacils != null)
        {
			foreach (var fTile in _ownedFacils)
            {
				// Any camp other than SEASIDE is labelled [M].
				string camp = fTile.BelongingCamp == CampType.SEASIDE ? "[S]" : "[M]";
				log += $"({camp}{fTile.UID}/{fTile.PosIndex:D2}/{fTile.L10N_Name}) ";
			}
        }
		else if (_tileSpaces != null)
		{
			foreach (var tileSpace in _tileSpaces)
            {
				if (tileSpace.CurSetFacilTile != null)
                {
					var fTile = tileSpace.CurSetFacilTile;
					string camp = fTile.BelongingCamp == CampType.SEASIDE ? "[S]" : "[M]";
					log += $"({camp}{fTile.UID}/{fTile.PosIndex:D2}/{fTile.L10N_Name}/{tileSpace.BoughtStep}) ";
				}
            }
        }

		UnityEngine.Debug.Log(log);
	}
}
