/*
 * Builds the stay summary for one inn visitor: the six running totals, their labels, and a row of
 * tile thumbnails for the check-in room and each later period. InitValues sums the usage records
 * from the check-in room and from each period the visitor spent in a facility or in the room, up
 * to the last finished period. SetStayingInfo runs InitValues first, then writes the totals and
 * fills thumbnail slots in the same period order. Periods are counted up to the current one, or
 * through the last one during the Result phase. Both methods read the period through CurPeriod,
 * which switches between the normal and free-mode stage managers.
 */
using UnityEngine;

public class CharacterInfoStaying : MonoBehaviour
{
    [SerializeField]
    private UIBoardTileThumbOnStage[] _usingTiles;

    [SerializeField]
    private UILabel[] _textVars;

    [SerializeField]
    private UISprite _imgDoubt;

    [SerializeField]
    private UISprite _imgFame;

    /// <summary>
    /// Totals in fixed slots: 0 charge, 1 doubt, 2 fame, then the three ability changes (operation,
    /// service, food), matching the order in which InitValues adds the usage fields.
    /// </summary>
    private int[] _valueVars;

    /// <summary>
    /// Facility position per period, four entries, indexed by the period cast to int.
    /// </summary>
    private int[] _facilitiesPos;

    private int _checkInRoomPos;

    private PeriodOfDay CurPeriod
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.CurPeriodOfDay;
            }
            return FM_StageManager.Instance.CurPeriod;
        }
    }

    private void InitValues(CharacterInStage visitor)
    {
        // Outside the Result phase the current period is still running, so only the periods before
        // it are summed. If CurPeriod converts to 2, periodOfDay becomes 1 and the loop covers
        // periods 0 and 1. If CurPeriod converts to 0, the loop runs zero times and only the
        // check-in room is counted.
        PeriodOfDay periodOfDay = CurPeriod;
        if (PhaseManager.Instance.CurrentType != PhaseType.Result)
        {
            periodOfDay--;
        }
        _valueVars = new int[6];
        _checkInRoomPos = visitor.ChkInRoomPos;
        _facilitiesPos = new int[4];
        RoomTile roomTile = InnTileManager.Instance.FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
        // The check-in record, taken at the visitor's check-in period, is always added once,
        // before the per-period records.
        UsingInfoAtRoom roomUse = roomTile.FindUsingInfoAtRoom(visitor.SpawnID, visitor.CheckInPeriod).Value;
        _valueVars[0] += roomUse.totalCharge;
        _valueVars[1] += roomUse.varDoubt;
        _valueVars[2] += roomUse.varFame;
        _valueVars[3] += roomUse.varAbilOper;
        _valueVars[4] += roomUse.varAbilServ;
        _valueVars[5] += roomUse.varAbilFood;
        for (int i = 0; i <= (int)periodOfDay; i++)
        {
            _facilitiesPos[i] = visitor.FindFacilPos(i);
            // A period counts either a facility use or a room stay, never both. The facility check
            // comes first, so it wins if both report true.
            if (visitor.UsedFacilTile(i))
            {
                UsingInfoAtFacil facilUse = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos(i), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, (PeriodOfDay)i).Value;
                _valueVars[0] += facilUse.totalCharge;
                _valueVars[1] += facilUse.varDoubt;
                _valueVars[2] += facilUse.varFame;
                _valueVars[3] += facilUse.varAbilOper;
                _valueVars[4] += facilUse.varAbilServ;
                _valueVars[5] += facilUse.varAbilFood;
            }
            else if (visitor.StayedRoomTile(i))
            {
                roomUse = roomTile.FindUsingInfoAtRoom(visitor.SpawnID, (PeriodOfDay)i).Value;
                _valueVars[0] += roomUse.totalCharge;
                _valueVars[1] += roomUse.varDoubt;
                _valueVars[2] += roomUse.varFame;
                _valueVars[3] += roomUse.varAbilOper;
                _valueVars[4] += roomUse.varAbilServ;
                _valueVars[5] += roomUse.varAbilFood;
            }
        }
    }

    public void SetStayingInfo(CharacterInStage visitor)
    {
        InitValues(visitor);
        _textVars[0].text = TextEffect.AddPlusSign(_valueVars[0]);
        _textVars[1].text = TextEffect.AddPlusSign(_valueVars[1]);
        // Only a negative doubt change turns blue. Zero and positive values use light brown.
        if (_valueVars[1] < 0)
        {
            _textVars[1].color = UIColor.Blue;
        }
        else
        {
            _textVars[1].color = UIColor.LightBrown;
        }
        _textVars[2].text = TextEffect.AddPlusSign(_valueVars[2]);
        _textVars[3].text = TextEffect.AddPlusSign(_valueVars[3]);
        _textVars[4].text = TextEffect.AddPlusSign(_valueVars[4]);
        _textVars[5].text = TextEffect.AddPlusSign(_valueVars[5]);
        // Icon arrays are indexed 0 for SEASIDE and 1 for every other camp.
        _imgDoubt.spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[(visitor.Camp != CampType.SEASIDE) ? 1 : 0];
        _imgFame.spriteName = DICommonResourceNames.SpriteName_FameIcon_Color[(visitor.Camp != CampType.SEASIDE) ? 1 : 0];
        CampStatOnStage value = ((visitor.Camp != CampType.SEASIDE) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea);
        RoomTile checkInRoom = InnTileManager.Instance.FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
        // Slot 0 is reserved for the check-in room. Period entries start at slot 1 in the same
        // order InitValues summed them.
        _usingTiles[0].Init(checkInRoom, visitor, (int)visitor.CheckInPeriod);
        int slotIndex = 1;
        for (int i = 0; i < _facilitiesPos.Length; i++)
        {
            // Stops at the running period, which matches the range InitValues summed. In the
            // Result phase all four periods are walked.
            if (PhaseManager.Instance.CurrentType != PhaseType.Result && i == (int)CurPeriod)
            {
                break;
            }
            if (visitor.UsedFacilTile(i))
            {
                FacilTile facilTile = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos(i), (int)visitor.Camp);
                _usingTiles[slotIndex].Init(facilTile, visitor, i);
                _usingTiles[slotIndex].gameObject.SetActive(value: true);
                slotIndex++;
            }
            else if (visitor.StayedRoomTile(i))
            {
                RoomTile stayRoom = InnTileManager.Instance.FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
                _usingTiles[slotIndex].Init(stayRoom, visitor, i);
                _usingTiles[slotIndex].gameObject.SetActive(value: true);
                slotIndex++;
            }
        }
        // If every slot was filled, there are no leftover slots to clear.
        if (slotIndex >= _usingTiles.Length)
        {
            return;
        }
        // Leftover slots from an earlier visitor are reset and hidden, so no stale thumbnails
        // remain.
        for (int j = slotIndex; j < _usingTiles.Length; j++)
        {
            _usingTiles[j].ResetTile();
            _usingTiles[j].gameObject.SetActive(value: false);
        }
    }
}
