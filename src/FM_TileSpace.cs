using UnityEngine;

/// <summary>
/// A tile space of the free mode. It starts empty (a default tile at its first step) and, unlike the story's space, does not read the
/// purchase record: weekly rewards raise it one step at a time (TryToGetInnTile), and a continued
/// game sets the step it had reached (TryToUpgardeInnTile_Continue). Each step is one tile, three
/// levels per tier as in the story.
/// </summary>
public class FM_TileSpace : TileSpace
{
    // 티어별 레벨 수
    private const int LevelsPerTier = 3;
    // 단계별 타일 UID (index = step - 1)
    private int[] _fmTileUidList;
    // 현재 단계 (0 = 빈 공간)
    private sbyte _curStep;

    public FM_TileSpace Init(TileSpaceData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _campType = baseData.campType;
        _posIndex = baseData.tilePos;
        _isInLobby = false;
        _settableRooms = null;
        _settableFacils = null;
        _curSetRoom = null;
        _curSetFacil = null;
        _setIndex = -1;

        InitTileUidList(baseData);

        _curStep = 0;
        _ownedStep = 0;
        _unlockStep = (sbyte)_fmTileUidList.Length;

        // A default tile (its first tier opens at -1: already bought) is there from the start.
        if (_fmTileUidList.Length > 0 && baseData.GetOpenStageNums[0] == -1) SetStep(1);

        return this;
    }

    private void InitTileUidList(TileSpaceData baseData)
    {
        string[] tileNames = baseData.GetAllTileNames;

        // Names stop at the first empty one, as in the story's space.
        int tileNameCount = 0;
        foreach (string tileName in tileNames)
        {
            if (string.IsNullOrEmpty(tileName)) break;
            tileNameCount++;
        }

        _isRoomSpace = tileNameCount > 0 && TableDataManager.Instance.FindRoomTileData(tileNames[0]) != null;
        _fmTileUidList = new int[tileNameCount * LevelsPerTier];

        int index = 0;
        for (int n = 0; n < tileNameCount; n++)
        {
            int tileUid = _isRoomSpace
                ? TableDataManager.Instance.FindRoomTileData(tileNames[n]).uid
                : TableDataManager.Instance.FindFacilTileData(tileNames[n]).uid;

            // The levels of one tier have consecutive uids.
            for (int i = 0; i < LevelsPerTier; i++)
            {
                _fmTileUidList[index++] = tileUid + i;
            }
        }
    }

    /// <summary>
    /// The tile the next step would give, for showing the reward; null at the last step.
    /// </summary>
    public RoomTile NextRoomTile
    {
        get
        {
            if (!_isRoomSpace || _curStep >= _fmTileUidList.Length) return null;
            RoomTileData data = TableDataManager.Instance.FindRoomTileData(_fmTileUidList[_curStep]);
            return data == null ? null : new RoomTile().InitOnIntermission(data, _campType);
        }
    }

    public FacilTile NextFacilTile
    {
        get
        {
            if (_isRoomSpace || _curStep >= _fmTileUidList.Length) return null;
            FacilTileData data = TableDataManager.Instance.FindFacilTileData(_fmTileUidList[_curStep]);
            return data == null ? null : new FacilTile().InitOnIntermission(data, _campType);
        }
    }

    /// <summary>
    /// A weekly reward for this space (given by its position) raises it one step.
    /// </summary>
    public bool TryToGetInnTile(int tilePos)
    {
        if (tilePos != _posIndex)
        {
            Debug.Log($"Not Valid TilePos {tilePos} for FM TileSpace {_uName}");
            return false;
        }
        if (_curStep >= _fmTileUidList.Length)
        {
            Debug.Log($"FM TileSpace {_uName} is already at the last step");
            return false;
        }

        return SetStep((sbyte)(_curStep + 1));
    }

    /// <summary>
    /// On continue, the space goes to the saved step; a step at or below the current one is
    /// refused.
    /// </summary>
    public bool TryToUpgardeInnTile_Continue(int targetStep)
    {
        if (targetStep <= _curStep || targetStep > _fmTileUidList.Length) return false;
        return SetStep((sbyte)targetStep);
    }

    private bool SetStep(sbyte step)
    {
        int tileUid = _fmTileUidList[step - 1];
        if (_isRoomSpace)
        {
            RoomTileData data = TableDataManager.Instance.FindRoomTileData(tileUid);
            if (data == null) return false;
            // A step up changes the space's tile as the lobby's does, keeping its build id, by which the stage's boards
            // (made once a run) know it, so that they hold one tile a space.
            if (_curSetRoom == null) _curSetRoom = new RoomTile().InitOnFreeMode(data, _campType, _posIndex);
            else _curSetRoom.InitOnIntermission(data, _campType);
        }
        else
        {
            FacilTileData data = TableDataManager.Instance.FindFacilTileData(tileUid);
            if (data == null) return false;
            if (_curSetFacil == null) _curSetFacil = new FacilTile().InitOnFreeMode(data, _campType, _posIndex);
            else _curSetFacil.InitOnIntermission(data, _campType);
        }

        _curStep = step;
        _ownedStep = step;
        return true;
    }
}
