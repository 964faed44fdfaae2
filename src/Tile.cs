/*
 * Describes one main board tile: its type, row and lane, its camp and an index link to a skill
 * tile. It also records which characters have reached or stand on it during pathing. Move cost and
 * the skill on the tile come from the linked SkillTile through StageView's SkillTileMap, and an
 * index of -1 means no link. Path records are cleared with ResetCharactersOnTile before the next
 * search.
 */
using System.Collections.Generic;
using UnityEngine;
using static DIConstants;

[System.Serializable]
public struct TileIndex
{
	public int row; // 0 ~ 20(=DAY_END_TILE). (tileRow)
	public int lane; // [2][1][0][(-1)][(-2)][스][스]	(skill,-1,-2는 현재 사용 X)

    public TileIndex(int row, int lane)
    {
        this.row = row;
        this.lane = lane;
    }
}


// main 타일만
public class Tile : MonoBehaviour
{
	public TileType type;
	public TileIndex tilePos;
	public int relatedSkillTileIndex;   // 산채, 해안분기점용
	public CampType camp;
	public int nextRow1;
	public int nextRow2;

	CharacterInStage _arriverForPath;	// 일반 타일 그리드 이동용?
	CharacterInStage _curCharacterOnTile;   // 유물 - 단축 이동 보드판


	/// <summary>
	/// Normal tiles take the linked skill tile's cost, EnterWP tiles cost nothing, and every other
	/// type costs 1.
	/// </summary>
	public int CurMoveCost(bool HasImmune)
	{
		switch (type)
		{
				case TileType.Normal:	return RelatedSkillTile.MoveCost(HasImmune);
				case TileType.EnterWP:	return 0;
				default:				return 1;
        }
	}





	public CharacterInStage ArriverForPath => _arriverForPath;
	public CharacterInStage CurCharacterOnTile => _curCharacterOnTile;

	public MoveSkill MoveSkillOnTile
	{
		get
		{
			if (relatedSkillTileIndex == -1)
			{
				return null;
			}

			return StageView.Instance.SkillTileMap.FindMoveSkillOnSkillTile(relatedSkillTileIndex, camp);
		}
	}



	public SkillTile RelatedSkillTile
	{
		get
		{
			var map = StageView.Instance.SkillTileMap;
			// -1 marks a tile with no skill tile; otherwise the index is a list position, so
			// MOUNTAIN reads the Adv list and SEASIDE the Pil list.
			if (relatedSkillTileIndex == -1)
			{
				return null;
			}

			if (camp == CampType.MOUNTAIN)
			{
				return map.AdvSkillTiles[relatedSkillTileIndex];
			}
			else if (camp == CampType.SEASIDE)
			{
				return map.PilSkillTiles[relatedSkillTileIndex];
			}
			else
			{
				return null;
			}
		}
	}


	// SpawnWP 에서는 도착 대기자를 하나만 선발해서 길 찾을 수 있어야함
	// 이유 1. SpawnWP에서 지웟따켯다 하면 빈 아이로 지워지는 경우 있음
	// 이유 2. Spawn 재소환에 지장
	List<CharacterInStage> _arriversForPathOnSkillTile = new List<CharacterInStage>();

	//--------------------------------
	// 길 찾기 후 도착했다는 기록
	public void RecordCharacterToFindPath(CharacterInStage character, int turnCount = 0)
	{
		// Tiles in the skill tile lane keep every arriver in a list; tiles in other lanes keep
		// only the latest arriver, replacing any earlier one.
		if (tilePos.lane != LaneNumOfSkillTile)
		{
			_arriverForPath = character;
		}
		else
		{
			_arriversForPathOnSkillTile.Add(character);
		}
	}




	// 땅에 닿기 멈추었 기록
	public void RecordCharacterWhenStopMoving(CharacterInStage character)
	{
		_curCharacterOnTile = character;
	}
	// 떠났다는 기록
	public void DeleteCharacterWhenStartMoving(CharacterInStage character)
	{
		// Clears only when the leaving character is the one recorded, so a later arrival is not
		// erased.
		if (_curCharacterOnTile == character)
		{
			_curCharacterOnTile = null;
		}		
	}







	//----------------------------------------------------------------
	// 다음 길 찾기하기 전 clear
	public void ResetCharactersOnTile()
	{
		if (tilePos.lane != LaneNumOfSkillTile)
		{
			_arriverForPath = null;
		}
		else
		{
			_arriversForPathOnSkillTile.Clear();
		}
	}


	//----------------------------------------------------------------
	// for Debug
	public void ResetAllCharInfosOnTile()
	{
		// Clears the path records and the standing character together.
		ResetCharactersOnTile();
		_curCharacterOnTile = null;
	}

	private void OnDrawGizmos()
	{
		if (type == TileType.Spawn)
		{
			Gizmos.color = new Color(0.4f, 0f, 1f);
		}
		else if (type == TileType.SpawnWP)
		{
			Gizmos.color = new Color(0.8f, 0.4f, 1f);
		}
		else if (type == TileType.Normal)
		{
			Gizmos.color = new Color(0.678f, 0.933f, 0.933f);
		}
		else if (type == TileType.Crossroad)
		{
			Gizmos.color = new Color(0f, 0.6f, 0.6f);
		}
		else if (type == TileType.GoPast)
		{
			Gizmos.color = new Color(1f, 0.6f, 0f);
		}
		else if (type == TileType.GoAway)
		{
			Gizmos.color = new Color(0.8f, 0.4f, 0.2f);
		}
		else if (type == TileType.EnterWP)
		{
			Gizmos.color = new Color(0.486f, 0.998f, 0f);
		}
		else if (type == TileType.Enter)
		{
			Gizmos.color = new Color(0.196f, 0.81f, 0.196f);
		}
		else if (type == TileType.Skill)
		{
			Gizmos.color = new Color(0f, 0.8f, 1f);
		}
		else
		{
			Gizmos.color = Color.yellow;
		}

		Gizmos.DrawCube(transform.position, new Vector3(0.15f, 0.15f, 0f));
	}
}
