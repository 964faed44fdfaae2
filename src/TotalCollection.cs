/*
 * Keeps the player's collection book in seven dictionaries keyed by table uid. Six dictionaries
 * hold an obtained flag and a new flag, and one holds a character's unlock level with a new flag.
 * InitDicts must run first: it seeds every uid from the TableDataManager tables, and the load and
 * migration paths only overwrite uids already seeded, logging and skipping any others. Saved data
 * comes in as ColDictInfos lists through LoadTotalCollectionFromFile, older RecordData comes in
 * through MigrationTotalCollectionByRecordData, and the Record methods mark entries during play.
 * ColDictInfos also turns the live dictionaries back into lists for saving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One serializable row of a boolean collection dictionary, holding the uid key plus the two tuple
/// items.
/// </summary>
[Serializable]
public struct ColDictTypeBoolean
{
	public int uid;
	public bool isGot;
	public bool isNew;

	/// <summary>
	/// Item1 of the tuple becomes isGot and Item2 becomes isNew, the same order the dictionaries
	/// use; the Load methods read them back in that order.
	/// </summary>
	public ColDictTypeBoolean(int uid, ValueTuple<bool, bool> infos)
	{
		// Zeroes every field first, so the struct is fully assigned before the individual fields
		// are written.
		this = default(ColDictTypeBoolean);
		this.uid = uid;
		this.isGot = infos.Item1;
		this.isNew = infos.Item2;
	}
}

/// <summary>
/// Row for the character dictionary: the uid, the stored unlock level and the new flag.
/// </summary>
[Serializable]
public struct ColDictTypePsUnlockLV
{
	public int uid;
	public PsUnlockLV curPsStep;
	public bool isNew;

	public ColDictTypePsUnlockLV(int uid, ValueTuple<PsUnlockLV, bool> infos)
	{
		this = default(ColDictTypePsUnlockLV);
		this.uid = uid;
		this.curPsStep = infos.Item1;
		this.isNew = infos.Item2;
	}
}

/// <summary>
/// Save snapshot of a TotalCollection that holds each dictionary as a list of rows, so it can be
/// serialized and later passed to LoadTotalCollectionFromFile.
/// </summary>
[Serializable]
public struct ColDictInfos
{
	/// <summary>
	/// Copies every entry of the seven read-only views into fresh lists. List order follows the
	/// dictionaries' enumeration order, but the load side matches rows by uid, so order does not
	/// matter when reading them back.
	/// </summary>
	public ColDictInfos(TotalCollection baseInfo)
	{
		this = default(ColDictInfos);
		this.innEventFlags = new List<ColDictTypeBoolean>();
		this.innAtticFlags = new List<ColDictTypeBoolean>();
		this.colGalleryFlags = new List<ColDictTypeBoolean>();
		this.colVideoFlags = new List<ColDictTypeBoolean>();
		this.mementoFlags = new List<ColDictTypeBoolean>();
		this.achieveFlags = new List<ColDictTypeBoolean>();
		this.advFavorRanks = new List<ColDictTypePsUnlockLV>();
		foreach (KeyValuePair<int, ValueTuple<bool, bool>> entry in baseInfo.InnEventFlags)
		{
			this.innEventFlags.Add(new ColDictTypeBoolean(entry.Key, entry.Value));
		}
		foreach (KeyValuePair<int, ValueTuple<bool, bool>> entry in baseInfo.InnAtticFlags)
		{
			this.innAtticFlags.Add(new ColDictTypeBoolean(entry.Key, entry.Value));
		}
		foreach (KeyValuePair<int, ValueTuple<bool, bool>> entry in baseInfo.ColGalleryFlags)
		{
			this.colGalleryFlags.Add(new ColDictTypeBoolean(entry.Key, entry.Value));
		}
		foreach (KeyValuePair<int, ValueTuple<bool, bool>> entry in baseInfo.ColVideoFlags)
		{
			this.colVideoFlags.Add(new ColDictTypeBoolean(entry.Key, entry.Value));
		}
		foreach (KeyValuePair<int, ValueTuple<bool, bool>> entry in baseInfo.MementoFlags)
		{
			this.mementoFlags.Add(new ColDictTypeBoolean(entry.Key, entry.Value));
		}
		foreach (KeyValuePair<int, ValueTuple<bool, bool>> entry in baseInfo.AchieveFlags)
		{
			this.achieveFlags.Add(new ColDictTypeBoolean(entry.Key, entry.Value));
		}
		// Unlock levels go into advFavorRanks, which LoadAdvFavorInfos reads back.
		foreach (KeyValuePair<int, ValueTuple<PsUnlockLV, bool>> entry in baseInfo.AdvFavorInfos)
		{
			this.advFavorRanks.Add(new ColDictTypePsUnlockLV(entry.Key, entry.Value));
		}
	}

	public List<ColDictTypeBoolean> innEventFlags;

	public List<ColDictTypeBoolean> innAtticFlags;

	public List<ColDictTypeBoolean> colGalleryFlags;

	public List<ColDictTypeBoolean> colVideoFlags;

	public List<ColDictTypeBoolean> mementoFlags;

	public List<ColDictTypeBoolean> achieveFlags;

	public List<ColDictTypePsUnlockLV> advFavorRanks;
}

public class TotalCollection
{
	/// <summary>
	/// Set only by LoadTotalCollectionFromFile; together with _hasNoMainDataInSaveFile it decides
	/// NeedNoticeLoadSlot, and neither flag is ever reset here.
	/// </summary>
	private bool _existsInSaveFile;

	private bool _hasNoMainDataInSaveFile;

	/// <summary>
	/// Each value is (obtained, new); the record and migration calls set both to true when they
	/// mark an entry.
	/// </summary>
	private Dictionary<int, ValueTuple<bool, bool>> _innEventFlags = new Dictionary<int, ValueTuple<bool, bool>>();

	private Dictionary<int, ValueTuple<bool, bool>> _innAtticFlags = new Dictionary<int, ValueTuple<bool, bool>>();

	/// <summary>
	/// Maps a collectable character uid to (unlock level, new). Only characters with IsCollectable
	/// get a key, so every path rejects other character uids.
	/// </summary>
	private Dictionary<int, ValueTuple<PsUnlockLV, bool>> _advUnlockPsLVs = new Dictionary<int, ValueTuple<PsUnlockLV, bool>>();

	private Dictionary<int, ValueTuple<bool, bool>> _colGalleryFlags = new Dictionary<int, ValueTuple<bool, bool>>();

	private Dictionary<int, ValueTuple<bool, bool>> _colVideoFlags = new Dictionary<int, ValueTuple<bool, bool>>();

	private Dictionary<int, ValueTuple<bool, bool>> _mementoFlags = new Dictionary<int, ValueTuple<bool, bool>>();

	private Dictionary<int, ValueTuple<bool, bool>> _achieveFlags = new Dictionary<int, ValueTuple<bool, bool>>();

	/// <summary>
	/// Read-only views over the private dictionaries, so callers see the live contents; the tuple
	/// names on some views are only labels for Item1 and Item2.
	/// </summary>
	public IReadOnlyDictionary<int, (bool isOccured, bool isNew)> InnEventFlags
	{
		get
		{
			return this._innEventFlags;
		}
	}

	public IReadOnlyDictionary<int, ValueTuple<bool, bool>> InnAtticFlags
	{
		get
		{
			return this._innAtticFlags;
		}
	}

	public IReadOnlyDictionary<int, ValueTuple<PsUnlockLV, bool>> AdvFavorInfos
	{
		get
		{
			return this._advUnlockPsLVs;
		}
	}

	public IReadOnlyDictionary<int, (bool isWatched, bool isNew)> ColGalleryFlags
	{
		get
		{
			return this._colGalleryFlags;
		}
	}

	public IReadOnlyDictionary<int, ValueTuple<bool, bool>> ColVideoFlags
	{
		get
		{
			return this._colVideoFlags;
		}
	}

	public IReadOnlyDictionary<int, (bool isTaken, bool isNew)> MementoFlags
	{
		get
		{
			return this._mementoFlags;
		}
	}

	public IReadOnlyDictionary<int, ValueTuple<bool, bool>> AchieveFlags
	{
		get
		{
			return this._achieveFlags;
		}
	}

	/// <summary>
	/// Rebuilds every dictionary from the current tables with nothing obtained. It must run before
	/// loading or migration, because those only update keys that already exist. Calling it again
	/// discards all progress held in memory.
	/// </summary>
	public void InitDicts()
	{
		this.InitEventFlags();
		this.InitAtticFlags();
		this.InitAdvFavorInfos();
		this.InitColGalleryFlags();
		this.InitColVideoFlags();
		this.InitMementosFlags();
		this.InitAchieveFlags();
	}

	/// <summary>
	/// Marks that collection data came from the save file even when its lists are null or empty,
	/// then overlays each saved list onto the seeded dictionaries.
	/// </summary>
	public void LoadTotalCollectionFromFile(ColDictInfos savedData)
	{
		this._existsInSaveFile = true;
		this.LoadEventFlags(savedData.innEventFlags);
		this.LoadAtticFlags(savedData.innAtticFlags);
		this.LoadAdvFavorInfos(savedData.advFavorRanks);
		this.LoadColGalleryFlags(savedData.colGalleryFlags);
		this.LoadColVideoFlags(savedData.colVideoFlags);
		this.LoadMementosFlags(savedData.mementoFlags);
		this.LoadAchieveFlags(savedData.achieveFlags);
	}

	/// <summary>
	/// Empties all seven dictionaries; until InitDicts runs again, every load, migration or record
	/// call finds no uid and logs or returns false.
	/// </summary>
	private void ClearAllDicts()
	{
		this._innEventFlags.Clear();
		this._innAtticFlags.Clear();
		this._advUnlockPsLVs.Clear();
		this._colGalleryFlags.Clear();
		this._colVideoFlags.Clear();
		this._mementoFlags.Clear();
		this._achieveFlags.Clear();
	}

	/// <summary>
	/// Converts older RecordData progress into collection flags. Each migration step only sets
	/// flags or raises levels and never clears an obtained entry, so it can follow
	/// LoadTotalCollectionFromFile without losing saved progress. Achievements are not part of this
	/// path.
	/// </summary>
	public void MigrationTotalCollectionByRecordData(RecordData refRecordData)
	{
		this.MigrationEventFlags(refRecordData.innEventFlags);
		this.MigrationAtticFlags(refRecordData.CurStageNum);
		this.MigrationAdvFavorInfos(refRecordData.characters);
		this.MigrationColGalleryFlags(refRecordData.colGalleryFlags);
		this.MigrationColVideoFlags(refRecordData.curThemeNum);
		this.MigrationMementosFlags(refRecordData.colMementoFlags);
		// Saves at once, so the migrated state is kept without waiting for a later save.
		CommonMethods.SaveCurTotalCollection();
	}

	/// <summary>
	/// After this call NeedNoticeLoadSlot returns false, whatever was loaded.
	/// </summary>
	public void SetHasNoMainDataInSaveFile()
	{
		this._hasNoMainDataInSaveFile = true;
	}

	/// <summary>
	/// True only when LoadTotalCollectionFromFile has run and SetHasNoMainDataInSaveFile has not
	/// been called.
	/// </summary>
	public bool NeedNoticeLoadSlot
	{
		get
		{
			// 도감 데이터가 존재하는지?
			if (!this._existsInSaveFile)
			{
				return false;
			}
			// 메인 데이터가 없는지?
			if (this._hasNoMainDataInSaveFile)
			{
				return false;
			}
			return true;
		}
	}

	#region Initializer of Dicts

	/// <summary>
	/// Dictionary.Add throws if a table lists the same uid twice, so table uids must be unique; the
	/// same holds for every Init method below.
	/// </summary>
	private void InitEventFlags()
	{
		this._innEventFlags.Clear();

		List<InnEventData> refInnEvents = TableDataManager.Instance.InnEventDatas;
		foreach (InnEventData item in refInnEvents)
		{
			this._innEventFlags.Add(item.uid, new ValueTuple<bool,bool>(false,false));
		}
	}

	private void InitAtticFlags()
	{
		this._innAtticFlags.Clear();

		List<InnAtticData> refStageAtticBonuses = TableDataManager.Instance.InnAtticDatas;
		foreach (InnAtticData item in refStageAtticBonuses)
		{
			this._innAtticFlags.Add(item.uid, new ValueTuple<bool, bool>(false, false));
		}
	}

	/// <summary>
	/// Characters without IsCollectable get no entry, so later loads, migrations and records for
	/// them log a failure or return false.
	/// </summary>
	private void InitAdvFavorInfos()
	{
		this._advUnlockPsLVs.Clear();

		List<CharacterData> refCharacters = TableDataManager.Instance.CharacterDatas;
		foreach (CharacterData item in refCharacters)
		{
			if (item.IsCollectable)
			{
                // NOSPAWN_TOTALCOLLECTION is the starting level; migration and record compare
                // levels with <, so any greater level replaces it.
                this._advUnlockPsLVs.Add(item.uid, new ValueTuple<PsUnlockLV, bool>(PsUnlockLV.NOSPAWN_TOTALCOLLECTION, false));
            }
		}
	}

	private void InitColGalleryFlags()
	{
		this._colGalleryFlags.Clear();

		List<CollectionGalleryData> refColGalleryDatas = TableDataManager.Instance.ColGalleryDatas;
		foreach (CollectionGalleryData item in refColGalleryDatas)
		{
			this._colGalleryFlags.Add(item.uid, new ValueTuple<bool, bool>(false, false));
		}
	}
	private void InitColVideoFlags()
	{
		this._colVideoFlags.Clear();

		List<CollectionVideoData> refColVideoData = TableDataManager.Instance.ColVideoDatas;
		foreach (CollectionVideoData item in refColVideoData)
		{
			this._colVideoFlags.Add(item.uid, new ValueTuple<bool, bool>(false, false));
		}
	}
	private void InitMementosFlags()
	{
		this._mementoFlags.Clear();

		List<MementoData> refMementos = TableDataManager.Instance.MementoDatas;
		foreach (MementoData item in refMementos)
		{
			this._mementoFlags.Add(item.uid, new ValueTuple<bool, bool>(false, false));
		}
	}

	private void InitAchieveFlags()
	{
		this._achieveFlags.Clear();

		List<AchievementData> refAchieveDatas = TableDataManager.Instance.AchievementDatas;
		foreach (AchievementData item in refAchieveDatas)
		{
			this._achieveFlags.Add(item.uid, new ValueTuple<bool, bool>(false, false));
		}
	}

	#endregion

	#region Loader by saveFile

	/// <summary>
	/// Overwrites both flags of each known uid with the saved values, so a saved (false, false)
	/// also resets a seeded entry. Uids absent from the current table are logged and dropped, and a
	/// null list leaves the seeded values as they are.
	/// </summary>
	private void LoadEventFlags(List<ColDictTypeBoolean> savedDataEvents)
	{
		if (savedDataEvents == null)
		{
			return;
		}

		foreach (ColDictTypeBoolean item in savedDataEvents)
		{
			// if uid is right
			if (this._innEventFlags.TryGetValue(item.uid, out ValueTuple<bool, bool> curInfo))
			{
				this._innEventFlags[item.uid] = new ValueTuple<bool, bool> ( item.isGot, item.isNew );
            }
			else
			{
				Debug.Log(string.Format("Failed to find UID in saveData - innEvent [{0}]", item.uid));
			}
		}
	}

	private void LoadAtticFlags(List<ColDictTypeBoolean> savedDataAttics)
	{
		if (savedDataAttics == null)
		{
			return;
		}

		foreach (ColDictTypeBoolean item in savedDataAttics)
		{
			// if uid is right
			if (this._innAtticFlags.TryGetValue(item.uid, out ValueTuple<bool, bool> curInfo))
			{
				this._innAtticFlags[item.uid] = new ValueTuple<bool, bool>(item.isGot, item.isNew);
			}
			else
			{
				Debug.Log(string.Format("Failed to find UID in saveData - innAttic [{0}]", item.uid));
			}
		}
	}

	/// <summary>
	/// Restores the saved unlock level as it is, without comparing it with the current level; only
	/// the Record and Migration paths compare levels.
	/// </summary>
	private void LoadAdvFavorInfos(List<ColDictTypePsUnlockLV> savedDataAdvFavors)
	{
		if (savedDataAdvFavors == null)
		{
			return;
		}

		foreach (ColDictTypePsUnlockLV item in savedDataAdvFavors)
		{
			// if uid is right
			if (this._advUnlockPsLVs.TryGetValue(item.uid, out ValueTuple<PsUnlockLV, bool> curInfo))
			{
				this._advUnlockPsLVs[item.uid] = new ValueTuple<PsUnlockLV, bool>(item.curPsStep, item.isNew);
			}
			else
			{
				Debug.Log(string.Format("Failed to find UID in saveData - advFavorRank [{0}]", item.uid));
			}
		}
	}

	private void LoadColGalleryFlags(List<ColDictTypeBoolean> savedDataColGallery)
	{
        if (savedDataColGallery == null)
        {
            return;
        }

        foreach (ColDictTypeBoolean item in savedDataColGallery)
        {
            // if uid is right
            if (this._colGalleryFlags.TryGetValue(item.uid, out ValueTuple<bool, bool> curInfo))
            {
                this._colGalleryFlags[item.uid] = new ValueTuple<bool, bool>(item.isGot, item.isNew);
            }
            else
            {
                Debug.Log(string.Format("Failed to find UID in saveData - colGallery [{0}]", item.uid));
            }
        }
    }

	private void LoadColVideoFlags(List<ColDictTypeBoolean> savedDataColVideo)
	{
        if (savedDataColVideo == null)
        {
            return;
        }

        foreach (ColDictTypeBoolean item in savedDataColVideo)
        {
            // if uid is right
            if (this._colVideoFlags.TryGetValue(item.uid, out ValueTuple<bool, bool> curInfo))
            {
                this._colVideoFlags[item.uid] = new ValueTuple<bool, bool>(item.isGot, item.isNew);
            }
            else
            {
                Debug.Log(string.Format("Failed to find UID in saveData - colVideo [{0}]", item.uid));
            }
        }
    }

	private void LoadMementosFlags(List<ColDictTypeBoolean> savedDataMemento)
	{
        if (savedDataMemento == null)
        {
            return;
        }

        foreach (ColDictTypeBoolean item in savedDataMemento)
        {
            // if uid is right
            if (this._mementoFlags.TryGetValue(item.uid, out ValueTuple<bool, bool> curInfo))
            {
                this._mementoFlags[item.uid] = new ValueTuple<bool, bool>(item.isGot, item.isNew);
            }
            else
            {
                Debug.Log(string.Format("Failed to find UID in saveData - memento [{0}]", item.uid));
            }
        }
    }

	private void LoadAchieveFlags(List<ColDictTypeBoolean> savedDataAchieve)
	{
        if (savedDataAchieve == null)
        {
            return;
        }

        foreach (ColDictTypeBoolean item in savedDataAchieve)
        {
			// if uid is right
			if (this._achieveFlags.TryGetValue(item.uid, out ValueTuple<bool, bool> curInfo))
			{
				this._achieveFlags[item.uid] = new ValueTuple<bool, bool>(item.isGot, item.isNew);
			}
			else
			{
				Debug.Log(string.Format("Failed to find UID in saveData - achieve [{0}]", item.uid));
			}
		}
	}
	#endregion

	#region Loader by RecordData(Migration)

	/// <summary>
	/// Record data keys events by string id. Each true entry is resolved to a table uid through
	/// FindInnEventData, and an id that finds no data falls back to uid 0, which fails the lookup
	/// and is logged unless the table has a uid 0. Matched entries become (true, true) even if they
	/// were already obtained.
	/// </summary>
	private void MigrationEventFlags(Dictionary<string, bool> refDict)
	{
		if (refDict == null)
		{
			return;
		}

		foreach (KeyValuePair<string, bool> item in refDict)
		{
			if (item.Value == true)
			{
				int uid = TableDataManager.Instance.FindInnEventData(item.Key)?.uid ?? 0;
				// if 이벤트_id is right
				if (this._innEventFlags.TryGetValue(uid, out ValueTuple<bool, bool> curInfo))
				{
					this._innEventFlags[uid] = new ValueTuple<bool, bool> ( true, true );
                }
				else
				{
					Debug.Log(string.Format("Failed to find UID in recordData(Migration) - innEvent [{0}]", uid));
				}
			}
		}
	}

	// StageNum 기준으로 회상 문짝 로드
	private void MigrationAtticFlags(int lastStageNum)
	{
        // Marks every attic entry whose week is at or below lastStageNum as obtained and new, and
        // leaves already-obtained entries untouched. The walk returns at the first entry with a
        // later week, so it relies on the table being ordered by week. For example, with weeks 1,
        // 2, 3 and lastStageNum 2, the first two entries are marked and the loop returns at week
        // 3.
        List<InnAtticData> refInnAttic = TableDataManager.Instance.InnAtticDatas;
        foreach (InnAtticData atticData in refInnAttic)
        {
			// 현재 주차이전 문짝들은 => 로드함
			if (atticData.week <= lastStageNum)
			{
				int uid = atticData.uid;
				// 현재 주차이전 문짝 uid가 맞고?	&&	보지 않았었다면
				if (this._innAtticFlags.TryGetValue(uid, out ValueTuple<bool, bool> curInfo))
				{
					if (curInfo.Item1 == false)
					{
						this._innAtticFlags[uid] = new ValueTuple<bool, bool> ( true, true );
                    }
				}
				else
				{
					Debug.Log(string.Format("Failed to find UID in recordData(Migration)- innAttic [{0}]", uid));
				}
			}
			// 현재 주차이후 문짝들은 => 로드 안함(break)
			else if(atticData.week > lastStageNum)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Uses the record's unlock step for spawned characters and NOSPAWN_TOTALCOLLECTION otherwise.
	/// It stores that level, with the new flag, only when it is greater than the current one, so
	/// migration never lowers a level loaded from the save file.
	/// </summary>
	private void MigrationAdvFavorInfos(List<CharacterRecordData> refList)
	{
        if (refList == null)
        {
            return;
        }

		foreach (CharacterRecordData item in refList)
		{
            // if uid is right
            if (this._advUnlockPsLVs.TryGetValue(item.UID, out ValueTuple<PsUnlockLV, bool> curInfo))
			{
				// 현재 적용중인 저장 데이터의 PS 단계보다, 레코드 데이터의 PS 단계가 높다면.
				if(curInfo.Item1 < (item.IsSpawned ? (PsUnlockLV)item.UnlockPsStep : PsUnlockLV.NOSPAWN_TOTALCOLLECTION))
				{
					this._advUnlockPsLVs[item.UID] = new ValueTuple<PsUnlockLV, bool>(item.IsSpawned ? (PsUnlockLV)item.UnlockPsStep : PsUnlockLV.NOSPAWN_TOTALCOLLECTION, true);
				}
            }
            else
            {
                Debug.Log(string.Format("Failed to find UID in recordData(Migration) - advFavorRank [{0}]", item.UID));
            }
        }
    }

	/// <summary>
	/// Only true entries are applied; false ones keep the seeded (false, false) and never clear a
	/// loaded flag.
	/// </summary>
	private void MigrationColGalleryFlags(Dictionary<int, bool> refDict)
	{
		if(refDict == null)
		{
			return;
		}

		foreach (KeyValuePair<int, bool> item in refDict)
		{
			// 본 그림은 로드함. [안 본 그림은 Init 값]
			if (item.Value == true)
			{
				// if uid is right
				if (this._colGalleryFlags.TryGetValue(item.Key, out ValueTuple<bool, bool> curInfo))
				{
					this._colGalleryFlags[item.Key] = new ValueTuple<bool, bool> ( true, true );
                }
				else
				{
					Debug.Log(string.Format("Failed to find UID in recordData(Migration) - colGallery [{0}]", item.Key));
				}
			}
		}
	}

	/// <summary>
	/// Builds a threshold uid from the chapter number and marks every video whose uid is at or
	/// below it. For curChapNum 3 the threshold is 799903, so table uids 799901 to 799903 are
	/// marked and the loop returns at the first uid above it. This relies on the video table being
	/// in ascending uid order.
	/// </summary>
	private void MigrationColVideoFlags(int curChapNum)
	{
		int curMemTheaterUid = 799900 + curChapNum;
		List<CollectionVideoData> refColVideoData = TableDataManager.Instance.ColVideoDatas;
        foreach (CollectionVideoData colVideoData in refColVideoData)
        {
			// 본 영상만 로드함.
			if (curMemTheaterUid >= colVideoData.uid)
			{
				// if uid is right
				if (this._colVideoFlags.TryGetValue(colVideoData.uid, out ValueTuple<bool, bool> curInfo))
				{
					this._colVideoFlags[colVideoData.uid] = new ValueTuple<bool, bool> ( true, true );
                }
                else
                {
                    Debug.Log(string.Format("Failed to find UID in recordData(Migration) - colVideo [{0}]", colVideoData.uid));
                }
            }
			else
			{
				return;
			}
        }
	}

	/// <summary>
	/// Same rule as the gallery migration: true entries become (true, true) and false ones are
	/// skipped.
	/// </summary>
	private void MigrationMementosFlags(Dictionary<int, bool> refDict)
	{
		if(refDict == null)
		{
			return;
		}

		foreach (KeyValuePair<int, bool> item in refDict)
		{
			// 본 메멘토만
			if (item.Value == true)
			{
				// if uid is right
				if (this._mementoFlags.TryGetValue(item.Key, out ValueTuple<bool, bool> curInfo))
				{
					this._mementoFlags[item.Key] = new ValueTuple<bool, bool> ( true, true );
                }
                else
                {
                    Debug.Log(string.Format("Failed to find UID in saveData - memento [{0}]", item.Key));
                }
            }
		}
	}

	#endregion

	#region Recorder while game playing

	/// <summary>
	/// Marks an event as obtained and new the first time; a repeat call leaves the flags alone, so
	/// a cleared new flag is not raised again. Returns true for any known uid, whether already
	/// obtained or not, and false only for uids absent from the dictionary.
	/// </summary>
	public bool RecordTotalCollection_InnEvent(int uid)
	{
		// if uid is right
		if (this._innEventFlags.TryGetValue(uid, out ValueTuple<bool, bool> curInfo))
		{
			if (curInfo.Item1 == false)
			{
				this._innEventFlags[uid] = new ValueTuple<bool, bool>(true, true);
			}
			return true;
		}
		Debug.Log(string.Format("Failed to find UID in Dict- innEvent [{0}]", uid));

		return false;
	}

	/// <summary>
	/// Marks every attic entry of stageNum and stops at the first later week, like the migration
	/// does. Returns true if at least one matching uid was in the dictionary, and false when the
	/// week has no entries or none were found.
	/// </summary>
	public bool RecordTotalCollection_InnAttic(int stageNum)
	{
		bool result = false;
		List<InnAtticData> refStageAtticBonuses = TableDataManager.Instance.InnAtticDatas;

		foreach (InnAtticData innAtticData in refStageAtticBonuses)
		{
			// 주차가 해당한다면
			if (innAtticData.week == stageNum)
			{
				// if uid is right
				int uid = innAtticData.uid;
				if (this._innAtticFlags.TryGetValue(uid, out ValueTuple<bool, bool> curInfo))
				{
					if (curInfo.Item1 == false)
					{
						this._innAtticFlags[uid] = new ValueTuple<bool, bool>(true, true);
					}
					result = true;
				}
				else
				{
					Debug.Log(string.Format("Failed to find UID in Dict- innAttic [{0}]", uid));
				}
			}
			// 주차가 지나면 break
			else if (innAtticData.week > stageNum)
			{
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// lastStep is cast directly to PsUnlockLV, so its numbers must follow the enum's order. The
	/// level only rises: with a current level of 2, a lastStep of 1 is ignored, while 3 is stored
	/// and sets the new flag. Known uids return true either way.
	/// </summary>
	public bool RecordTotalCollection_AdvFavor(int uid, sbyte lastStep)
	{
		// if uid is right
		if (this._advUnlockPsLVs.TryGetValue(uid, out ValueTuple<PsUnlockLV, bool> curInfo))
		{
			PsUnlockLV curExposedStep = curInfo.Item1;
			PsUnlockLV newExposedStep = (PsUnlockLV)lastStep;
			if(curExposedStep < newExposedStep)
			{
				this._advUnlockPsLVs[uid] = new ValueTuple<PsUnlockLV, bool>(newExposedStep, true);
            }

			return true;
		}
		
		Debug.Log(string.Format("Failed to find UID in Dict- Adventurer [{0}]", uid));
		return false;
	}

	public bool RecordTotalCollection_Gallery(int uid)
	{
		// if uid is right
		if (this._colGalleryFlags.TryGetValue(uid, out ValueTuple<bool, bool> curInfo))
		{
			if (curInfo.Item1 == false)
			{
				this._colGalleryFlags[uid] = new ValueTuple<bool, bool>(true, true);
			}
			return true;
		}
		Debug.Log(string.Format("Failed to find UID in Dict- gallery [{0}]", uid));
		return false;
	}

	/// <summary>
	/// Maps each theme prologue view to uids 799901 to 799912 and the epilogue to 799913, the same
	/// numbering MigrationColVideoFlags builds from 799900 plus a chapter. Any other view returns
	/// false without logging.
	/// </summary>
	public bool RecordTotalCollection_Video(ViewType curViewType)
	{
		int curMemTheaterUid;
		switch (curViewType)
		{
			case ViewType.Theme01PrologueView:
				curMemTheaterUid = 799901;
				break;

			case ViewType.Theme02PrologueView:
				curMemTheaterUid = 799902;
				break;

			case ViewType.Theme03PrologueView:
				curMemTheaterUid = 799903;
				break;

			case ViewType.Theme04PrologueView:
				curMemTheaterUid = 799904;
				break;

			case ViewType.Theme05PrologueView:
				curMemTheaterUid = 799905;
				break;

			case ViewType.Theme06PrologueView:
				curMemTheaterUid = 799906;
				break;

			case ViewType.Theme07PrologueView:
				curMemTheaterUid = 799907;
				break;

			case ViewType.Theme08PrologueView:
				curMemTheaterUid = 799908;
				break;

			case ViewType.Theme09PrologueView:
				curMemTheaterUid = 799909;
				break;

			case ViewType.Theme10PrologueView:
				curMemTheaterUid = 799910;
				break;

			case ViewType.Theme11PrologueView:
				curMemTheaterUid = 799911;
				break;

			case ViewType.Theme12PrologueView:
				curMemTheaterUid = 799912;
				break;

			case ViewType.EpilogueView:
				curMemTheaterUid = 799913;
				break;

			default:
				return false;
		}

		// if uid is right
		if (this._colVideoFlags.TryGetValue(curMemTheaterUid, out ValueTuple<bool, bool> curInfo))
		{
			if (curInfo.Item1 == false)
			{
				this._colVideoFlags[curMemTheaterUid] = new ValueTuple<bool, bool>(true, true);
			}
			return true;
		}
		Debug.Log(string.Format("Failed to find UID in Dict- video [{0}]", curMemTheaterUid));
		return false;
	}

	public bool RecordTotalCollection_Memento(int uid)
	{
		// if uid is right
		if (this._mementoFlags.TryGetValue(uid, out ValueTuple<bool, bool> curInfo))
		{
			if (curInfo.Item1 == false)
			{
				this._mementoFlags[uid] = new ValueTuple<bool, bool>(true, true);
			}
			return true;
		}
		Debug.Log(string.Format("Failed to find UID in Dict- memento [{0}]", uid));
		return false;
	}

	public bool RecordTotalCollection_Achieve(int uid)
	{
        // if uid is right
		if (this._achieveFlags.TryGetValue(uid, out ValueTuple<bool,bool> curInfo))
		{
			if (curInfo.Item1 == false)
			{
				this._achieveFlags[uid] = new ValueTuple<bool, bool>(true, true);
			}
			return true;
		}
		Debug.Log(string.Format("Failed to find UID in Dict- achieve [{0}]", uid));
		return false;
    }

    #endregion
}
