/*
 * Gathers the skill tiles under this object into two lists by camp, MOUNTAIN into the Adv list and
 * SEASIDE into the Pil list. Turn-level work is passed to every tile in both lists: wrapping up
 * and clearing support effects, running move-phase effects and refreshing info UI. The map also
 * answers lookups by skill, name, support type, row or index. It restores tiles at week start, on
 * re-entry and from quick-load saves. Tile reads its related skill tile from these lists by
 * position, so list order matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static DIConstants;

public class SkillTileMap : MonoBehaviour
{
	private List<SkillTile> _advSkillTiles = new List<SkillTile>();
	private List<SkillTile> _pilSkillTiles = new List<SkillTile>();



	public List<SkillTile> AdvSkillTiles => _advSkillTiles;
	public List<SkillTile> PilSkillTiles => _pilSkillTiles;

	/// <summary>
	/// Tiles of any other camp are kept in neither list. List order is the order
	/// GetComponentsInChildren returns, and index lookups here and in Tile rely on that position.
	/// </summary>
	void Awake()
	{
		// 스킬타일
		foreach (SkillTile skillTile in GetComponentsInChildren<SkillTile>())
		{
			if (skillTile.Camp == CampType.MOUNTAIN)
			{
				_advSkillTiles.Add(skillTile);
			}
			else if (skillTile.Camp == CampType.SEASIDE)
			{
				_pilSkillTiles.Add(skillTile);
			}
		}
	}


	public void WrapUpDataForSupEffects()
	{
		foreach (var advSkillTile in AdvSkillTiles)
		{
			advSkillTile.WrapUpDataForSupEffects();
		}

		foreach (var pilSkillTile in PilSkillTiles)
		{
			pilSkillTile.WrapUpDataForSupEffects();
		}
	}


	public void RefreshExpiredForSupEffects()
	{
        foreach (var advSkillTile in AdvSkillTiles)
        {
            advSkillTile.ClearExpiredSupEffects();
        }

        foreach (var pilSkillTile in PilSkillTiles)
        {
            pilSkillTile.ClearExpiredSupEffects();
        }
    }



	public void UpdateAllSkillTileInfoForSkillMode()
	{
        foreach (var skillTile in _advSkillTiles)
        {
            skillTile.RefInfoTile.UpdateUIOnSkillTile();
        }
        foreach (var skillTile in _pilSkillTiles)
        {
            skillTile.RefInfoTile.UpdateUIOnSkillTile();
        }
    }



	/// <summary>
	/// Each tile's return value is ignored, so every tile runs whatever the others did.
	/// </summary>
	public void ExcuteEffectsAtMovePhase()
	{
        foreach (SkillTile skTile in AdvSkillTiles)
		{
			skTile.ExcuteEffectsAtMovePhase();
		}
        foreach (SkillTile skTile in PilSkillTiles)
        {
            skTile.ExcuteEffectsAtMovePhase();
        }
    }



	/// <summary>
	/// Performs the same UI refresh as UpdateAllSkillTileInfoForSkillMode.
	/// </summary>
	public void UpdateAreaRemainTurnInfo()
	{
		foreach (var advSkillTile in _advSkillTiles)
		{
			advSkillTile.RefInfoTile.UpdateUIOnSkillTile();
		}
		foreach (var pilSkillTile in _pilSkillTiles)
		{
			pilSkillTile.RefInfoTile.UpdateUIOnSkillTile();
		}
	}




	// SkillTile Group마다 무슨 스킬 타일이 사용되었는지 확인 - (팀)
	public List<SkillTile> FindAllSkillTiles(MoveSkill targetSkill)
	{
		// A null skill gives null, while a skill placed nowhere gives an empty list. Matching is
		// by reference, and MOUNTAIN tiles come before SEASIDE ones.
		if (targetSkill == null)
		{
			Debug.Log("FindSkillTiles Error - TargetSkill is null");
			return null;
		}

        List<SkillTile> foundSkillTiles = new();

        foreach (SkillTile advSkill in AdvSkillTiles)
        {
            if (advSkill.RefSkillOnTile == targetSkill)
            {
                foundSkillTiles.Add(advSkill);
            }
        }
        foreach (SkillTile pilSkill in PilSkillTiles)
        {
            if (pilSkill.RefSkillOnTile == targetSkill)
            {
                foundSkillTiles.Add(pilSkill);
            }
        }

        return foundSkillTiles;
    }

    // SkillTile Group마다 무슨 스킬 타일이 사용되었는지 확인 - (팀)
    public SkillTile FindSkillTile(MoveSkill targetSkill)
    {
        // Returns the first tile holding the skill, searching MOUNTAIN before SEASIDE, or null if
        // none holds it.
        if (targetSkill == null)
        {
            Debug.Log("FindSkillTile - TargetSkill is null");
            return null;
        }

        foreach (SkillTile advSkill in AdvSkillTiles)
        {
            if (advSkill.RefSkillOnTile == targetSkill)
            {
                return advSkill;
            }
        }
        foreach (SkillTile pilSkill in PilSkillTiles)
        {
            if (pilSkill.RefSkillOnTile == targetSkill)
            {
                return pilSkill;
            }
        }

        return null;
    }

	// 3/3 최초 작성 (깃발 이펙트 Blit 수정 / 드롭인 위치 찾기)
	public SkillTile FindSkillTile(int tileRow, CampType camp)
	{
		SkillTile result;

		// Returns the first tile of the camp whose CloseTileRow equals tileRow, or null; any other
		// camp gives null.
		switch (camp)
		{
			case CampType.MOUNTAIN:	result = AdvSkillTiles.Find(x => x.CloseTileRow == tileRow); break;

			case CampType.SEASIDE:	result = PilSkillTiles.Find(x => x.CloseTileRow == tileRow); break;

			default:
					result = null; break;
		}

		return result;
	}



    // 해당 스킬타일에 스킬이 설치되어있는지 확인 후 설치된 스킬 반환 / 설치된 스킬이 없으면 null 반환 - (파이팅 중 호출 / 예) 저장 스킬)
    public MoveSkill FindMoveSkillOnSkillTile(int skillTileIndex, CampType camp)
    {
		// The index must be valid in both lists, whichever camp is asked for; an out-of-range
		// index gives null, and INN always gives null.
		if (skillTileIndex < 0 || skillTileIndex >= AdvSkillTiles.Count || skillTileIndex >= PilSkillTiles.Count)
		{
			return null;
		}

		MoveSkill result = null;

		switch (camp)
		{
			case CampType.MOUNTAIN:	result = AdvSkillTiles[skillTileIndex].RefSkillOnTile;	break;

			case CampType.SEASIDE:	result = PilSkillTiles[skillTileIndex].RefSkillOnTile;	break;

			case CampType.INN:							break;
		}

		return result;
	}



	public List<SkillTile> FindEmptyNormalSkillTile()
	{
		List<SkillTile> emptySkillTiles = new();

		foreach (var advSkill in AdvSkillTiles)
		{
			// A tile counts when it has no skill, is a normal tile and, outside free mode, the
			// story allows a weather skill at its row and camp.
			if (advSkill.RefSkillOnTile == null && advSkill.SkillTileType == UsableTileType.NormalTile && IsAvailableForSetWeatherSkillOnStory(advSkill.CloseTileRow, advSkill.Camp))
			{
				emptySkillTiles.Add(advSkill);
			}
		}
		foreach (var pilSkill in PilSkillTiles)
		{
			if (pilSkill.RefSkillOnTile == null && pilSkill.SkillTileType == UsableTileType.NormalTile && IsAvailableForSetWeatherSkillOnStory(pilSkill.CloseTileRow, pilSkill.Camp))
			{
				emptySkillTiles.Add(pilSkill);
			}
		}

		return emptySkillTiles;
	}
	
	private bool IsAvailableForSetWeatherSkillOnStory(int closeTileRow, CampType camp)
	{
		// Free mode allows every tile; otherwise the inn event manager decides.
		if (StageView.Instance.IsFreeMode)
		{
			return true;
		}
		return InnEventManager.Instance.CheckAvailableForSetWeatherSkillOnStory(closeTileRow, camp);
	}




	//----------------------------------------------------------------
	/// <summary>
	/// 현재 SkillTile을 초기화 or 저장상황 적용 / 주간스텟 초기화 단계에서 주의가 필요 / z
	/// </summary>
	public void InitSkillTiles(WeekInitData initData)
	{
		foreach (SkillTile advSkill in AdvSkillTiles)
		{
			advSkill.Init(initData);
		}

		foreach (SkillTile pilSkill in PilSkillTiles)
		{
			pilSkill.Init(initData);
		}
	}
	/// <summary>
	/// 퀵로드 : 스킬타일 세팅하기
	/// </summary>
	public void InitSkillTilesWhenQuickLoad(int dayIndex)
	{
		SaveInfo_SkillTile[] savedInfos;
		// Free mode reads from the stage save manager, story mode from the record data manager.
		if (StageView.Instance.IsFreeMode)
		{
			savedInfos = StageSaveManager.Instance.QuickLoadStageData_skillTiles(dayIndex);
		}
		else
		{
			savedInfos = RecordDataManager.Instance.QuickLoadStageData_skillTiles(dayIndex);
		}
		// A null save leaves every tile as it is.
		if (savedInfos == null)	// 인벤트 포기 -> 첫날 완료 로드스테이트가 스킬타일 세팅해주게 처리
		{
			return;
		}


		// Entries are matched by each tile's Index property, not its list position, and any camp
		// value other than MOUNTAIN goes to the SEASIDE list. SkillTile.Init(SaveInfo) adds on top
		// of the current state, and tiles are not cleared here first.
		for (int i = 0; i < savedInfos.Length; i++)
		{
			if (savedInfos[i].campType == (int)CampType.MOUNTAIN)
			{
				_advSkillTiles.Find(x => x.Index == savedInfos[i].index).Init(savedInfos[i]);
			}
			else
			{
				_pilSkillTiles.Find(x => x.Index == savedInfos[i].index).Init(savedInfos[i]);
			}
		}
	}
	/// <summary>
	/// 스킬타일 모두 초기화 / 파이팅 재돌입 시 호출 (상단 포함)
	/// </summary>
	public void ClearAllSkillTiles()
	{
		// Every tile goes through InitForClear, dropping skills and effects and re-initializing
		// each info tile.
		for (int i = 0; i < _advSkillTiles.Count; i++)
		{
			_advSkillTiles[i].InitForClear();
		}

		for (int i = 0; i < _pilSkillTiles.Count; i++)
		{
			_pilSkillTiles[i].InitForClear();
		}
	}


	/// <summary>
	/// 팀 스킬 사용여부 체크 함수 / 난전식 점령 조건 체크 시 사용
	/// </summary>
	/// <param name="groupID"></param>
	/// <param name="targetCamp"></param>
	/// <returns></returns>
	public bool IsBuilt(int groupID, CampType targetCamp)
	{
		// Tiles without a skill never match, and any camp other than MOUNTAIN or SEASIDE gives
		// false.
		if (targetCamp == CampType.MOUNTAIN)
		{
			if (_advSkillTiles.Exists(x => x.RefSkillOnTile?.GroupID == groupID))
			{
				return true;
			}
		}
		else if (targetCamp == CampType.SEASIDE)
		{
			if (_pilSkillTiles.Exists(x => x.RefSkillOnTile?.GroupID == groupID))
			{
				return true;
			}
		}

		return false;
	}


	//----------------------------------------------------------------
	// SkillTileMap에 설치된 스킬 이름으로 찾아 SkillTile 모두 반환
	public List<SkillTile> FindSkillTiles(string skillUName)
	{
		List<SkillTile> result = new List<SkillTile>();

        // Empty tiles yield a null name, so a null skillUName matches every empty tile.
        foreach (SkillTile advSkill in AdvSkillTiles)
        {
			string uName = advSkill.RefSkillOnTile?.UName;
            if (uName == skillUName)
            {
                result.Add(advSkill);
            }
        }
        foreach (SkillTile pilSkill in PilSkillTiles)
        {
            string uName = pilSkill.RefSkillOnTile?.UName;
            if (uName == skillUName)
            {
                result.Add(pilSkill);
            }
        }
		return result;
    }


    // SkillTileMap에 설치되어있는 지원효과 중 가지고 있는 스킬 타일을 전부 찾/
    public List<SkillTile> FindSkillTiles(SupportType supportType)
    {
        List<SkillTile> result = new List<SkillTile>();


        // A tile is added once if any of its effects has the type, however many match.
        foreach (SkillTile advSkill in AdvSkillTiles)
        {
			var onTile = advSkill.SupFXsOnTile;
            if (onTile?.Exists(x => x.SupType == supportType) == true)
            {
				result.Add(advSkill);
            }
        }
        foreach (SkillTile pilSkill in PilSkillTiles)
        {
            var onTile = pilSkill.SupFXsOnTile;
            if (onTile?.Exists(x => x.SupType == supportType) == true)
            {
                result.Add(pilSkill);
            }
        }
		return result;
    }
}
