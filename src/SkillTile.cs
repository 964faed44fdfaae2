/*
 * Holds the state of one skill slot beside a camp's lane rows: the move skill placed on it and the
 * support effects attached to it, and it refreshes its SkillInfoTile display after each change. A
 * skill is reserved and cancelled through SkillManager, recorded here, then firmed up so its
 * RESERVED effects become ACTIVED. Active effects fire in the move phase, are wrapped up, and are
 * removed once they reach RESULT. The same effect list feeds the move cost and the pull, drop-in
 * and warp checks used in pathing. IsSelectable decides whether the currently chosen player skill
 * may be placed on this tile.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static DIConstants;

public class SkillTile : MonoBehaviour
{
	/// <summary>
	/// Position of this tile within its camp; it forms TileID and is what quick-load save entries
	/// are matched against.
	/// </summary>
	[SerializeField] int _index;
	/// <summary>
	/// Lane row this tile sits next to; the tutorial gates, the portal row limits and
	/// SkillTileMap.FindSkillTile(row, camp) all compare against it.
	/// </summary>
	[SerializeField] int _closeTileRow;
	[SerializeField] CampType _camp;
	/// <summary>
	/// Kind of slot that IsSelectable matches against the selected skill's target type.
	/// </summary>
	[SerializeField] UsableTileType _skillTileType;

	/// <summary>
	/// Skill placed on this tile, or null when empty; an empty tile makes move-phase execution and
	/// the pull, drop-in and warp checks return false.
	/// </summary>
	MoveSkill _refSkillOnTile;
	/// <summary>
	/// Created in Awake, so any code reading or filling this list must run after Awake.
	/// </summary>
	List<SupportEffect> _supFXsOnTile;
	SkillInfoTile _refInfoTile;
	/// <summary>
	/// Base cost of passing through this tile before move-cost support effects adjust it.
	/// </summary>
	int _moveCost = 1;

	public int Index => _index;

	public int CloseTileRow => _closeTileRow;

	public CampType Camp => _camp;

	public UsableTileType SkillTileType => _skillTileType;

	public MoveSkill RefSkillOnTile => _refSkillOnTile;

	public List<SupportEffect> SupFXsOnTile => _supFXsOnTile;

	public SkillInfoTile RefInfoTile => _refInfoTile;



	private void Awake()
	{
		// Both the info tile lookup and the list creation must happen before Init or InitForClear,
		// which use them without null checks.
		_refInfoTile = transform.GetComponent<SkillInfoTile>();
		_supFXsOnTile = new();
	}

	/// <summary>
	/// 여러 값들을 초기화해둔 스킬타일 상태로 변환 (값 기반으로 추가 연출은 안 겸함, 덮어씌우기) / Return
	/// </summary>
	public void InitForClear()
	{
		_refSkillOnTile = null;
		// Unlike RefreshToNormal, this also re-initializes the info tile before refreshing its UI.
		_refInfoTile.Init();
		_refInfoTile.UpdateUIOnSkillTile();
		_supFXsOnTile.Clear();
	}



	//----------------------------------------------------------------
	public SkillTile Init(WeekInitData initData)
	{
		// A week start keeps nothing from before; initData itself is not read.
		InitForClear();

		return this;
	}



	/// <summary>
	/// Restores a saved tile on top of the current state. The skill is set only when a move skill
	/// with the saved name exists; otherwise the previous reference stays. Effects are appended
	/// without clearing the list first.
	/// </summary>
	public void Init(SaveInfo_SkillTile saveInfo)
	{
		// 스킬 초기화
		if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == saveInfo.mSkillUName))
		{
			_refSkillOnTile = SkillManager.Instance.MoveSkills.Find(x => x.UName == saveInfo.mSkillUName);
		}

		// 서포팅 효과 추가
		for (int i = 0; i < saveInfo.supFXsOnTile.Count; i++)
		{
			// Saved entries whose support effect data is not found in the table are dropped.
			var find = TableDataManager.Instance.FindSupportEffectData(saveInfo.supFXsOnTile[i].uName);
			if (find != null)
			{
				SupportEffect temp = new();
				temp.InitForTile(find, saveInfo.supFXsOnTile[i]);
				_supFXsOnTile.Add(temp);
			}
		}
	}


	//----------------------------------------------------------------
	/// <summary>
	/// 스킬 적용 / 스킬 콜라이더에서 호출
	/// </summary>
	public void TryToReserveInnMoveSkillOnRow()
	{
		SkillManager.Instance.ReserveInnMoveSkill(this);
	}

	/// <summary>
	/// 스킬 취소 / 스킬 콜라이더에서 호출 / (z)
	/// </summary>
	public void TryToCancelReservedInnMoveSkillOnRow()
	{
		SkillManager.Instance.CancelReservedMoveInnSkill(this);

		StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
	}

	/// <summary>
	/// 적용한 스킬을 정보 기록 (만료 전까지 유지) / 적용을 시도함수에서 호출
	/// </summary>
	public void RecordReservingSkill(MoveSkill refSkill)
	{
		_refSkillOnTile = refSkill;
	}


	// Expire ------------------------------
	/// <summary>
	/// 보호나 부여 효과 여부 상관없이 노말타일로 전환 / GoToNext에서 호출
	/// </summary>
	public void RefreshToNormal()
	{
		// Drops both the skill and every support effect, protective ones included; ResetRefSkill
		// keeps the effects.
		_refSkillOnTile = null;
		_supFXsOnTile.Clear();
		_refInfoTile.UpdateUIOnSkillTile();
	}

	/// <summary>
	/// 보호를 제외한 스킬만 초기화 / 기병전구간_GoToNext에서 호출
	/// </summary>
	public void ResetRefSkill()
	{
		_refSkillOnTile = null;
		_refInfoTile.UpdateUIOnSkillTile();
	}


	// Effect ---------------------------
	/// <summary>
	/// 다음 턴에 사용할 스킬로 표시하는 함수
	/// </summary>
	public void FirmUpUsing(MoveSkill refSkill)
	{
		// Only the skill already recorded on this tile can be firmed up; a null or different skill
		// leaves the tile unchanged.
		if (refSkill == null || _refSkillOnTile != refSkill)
		{
			return;
		}

		// Only effects still RESERVED and tagged with this skill's name switch to ACTIVED, so
		// effects of other skills on the tile are untouched.
		List<SupportEffect> findReservingEffect = _supFXsOnTile.FindAll(x => x.State == SupFxState.RESERVED && x.RefSkillUName == refSkill.UName);

		if (findReservingEffect != null && findReservingEffect.Count != 0)
		{
			foreach (SupportEffect FX in findReservingEffect)
			{
				FX.ReflectSupEffectState(SupFxState.ACTIVED);
			}
		}

		_refInfoTile.UpdateUIOnSkillTile();
	}


	// 스킬 Effect가 발동했을 시 이펙트 발동시키는 함수 / (z)
	public bool ExcuteEffectsAtMovePhase()
	{
		// An empty tile fires nothing, even if ACTIVED effects remain on it.
		if (_refSkillOnTile == null)
		{
			return false;
		}

		var findEffects = _supFXsOnTile.FindAll(x => x.State == SupFxState.ACTIVED);

		if (findEffects?.Count > 0)
		{
			// Only the first ACTIVED effect of a promote, busker or leaflet type runs the skill,
			// and its result is returned at once; any later matching effects are not run in this
			// call.
			foreach (SupportEffect FX in findEffects)
			{
				SupportType type = FX.SupType;

				// 스킬 발동
				if (type == SupportType.R_PROMOTE || type == SupportType.R_BUSKER || type == SupportType.R_LEAFLET)
				{
					return RefSkillOnTile.ExecuteSkillEffectsAtMovePhase(this, FX);
				}
			}
		}

		return false;
	}


	// 날씨 스킬 : 사용하기
	public void RecordWeatherSkill(MoveSkill refSkill)
	{
		// Rejects null and any skill whose generator type is not Weather, and leaves the tile
		// unchanged.
		if (refSkill == null || refSkill.GeneratorType != SkillGeneratorType.Weather)
		{
			Debug.Log("Error - Can't Record WeatherSkill");
			return;
		}

		// Unlike FirmUpUsing, the skill is recorded here first, so a weather skill can take an
		// empty tile and activate its reserved effects in one call.
		_refSkillOnTile = refSkill;

		List<SupportEffect> findReservingEffect = _supFXsOnTile.FindAll(x => x.State == SupFxState.RESERVED && x.RefSkillUName == refSkill.UName);
		if (findReservingEffect != null && findReservingEffect.Count != 0)
		{
			foreach (SupportEffect FX in findReservingEffect)
			{
				FX.ReflectSupEffectState(SupFxState.ACTIVED);
			}
		}

		_refInfoTile.UpdateUIOnSkillTile();
	}

	// 날씨 스킬 : 턴이 지났을 때 기록 정보 초기화
	public void ResetForExpiration()
	{
		// Clears only the skill reference; the weather skill's effects stay until
		// RemoveEnforcedWeaterSkillEffect removes them.
		ResetRefSkill();
	}



	// 날씨스킬 효과만 제거
	public void RemoveEnforcedWeaterSkillEffect()
	{
		// Effects are matched by the name of the skill currently on the tile, so a skill must be
		// present, and the reference is cleared only after the removal.
		var findOnTile = _supFXsOnTile.FindAll(x => x.RefSkillUName == _refSkillOnTile.UName);

		if (findOnTile?.Count != 0)
		{
			_supFXsOnTile.RemoveAll(x => x.RefSkillUName == _refSkillOnTile.UName);
		}

		_refSkillOnTile = null;
		_refInfoTile.UpdateUIOnSkillTile();
	}




	/// <summary>
	/// A new effect is created on every call, even if one with the same genID already exists; genID
	/// is what DetachSupportEffectAtSkillTile matches later.
	/// </summary>
	public SupportEffect AttachSupportEffectToSkillTile(SupportEffectData baseData, string genID, int duration, string param)
	{
		SupportEffect newFX = new();
		newFX.InitForTile(baseData, genID, duration, param);

		_supFXsOnTile.Add(newFX);
		return newFX;
	}



	public void DetachSupportEffectAtSkillTile(string genID)
	{
		// Removes only the first effect with this genID; an unknown genID does nothing.
		SupportEffect find = _supFXsOnTile.Find(x => x.GenID == genID);

		if (find != null)
		{
			_supFXsOnTile.Remove(find);
		}
	}



	public void WrapUpDataForSupEffects()
	{
		// Only ACTIVED effects are wrapped up; effects in any other state are skipped.
		var findOnTile = _supFXsOnTile.FindAll(x => x.State == SupFxState.ACTIVED);

		if (findOnTile != null && findOnTile.Count != 0)
		{
			foreach (SupportEffect FX in findOnTile)
			{
				FX.WrapupData();
			}
		}
	}



	public void ClearExpiredSupEffects()
	{
		// Effects in the RESULT state count as expired and are removed from the tile.
		var expiredSupFXs = _supFXsOnTile.FindAll(x => x.State == SupFxState.RESULT);

		if (expiredSupFXs != null)
		{
			_supFXsOnTile.RemoveAll(expiredSupFXs.Contains);
		}
	}





	//----------------------------------------------------------------
	// 2/9 효과 발동 시점 조정
	public void ExcuteWhenUnitEnterRow(CharacterInStage character, Tile curTile)
	{
		// Walks the unit's own effects, not the tile's. A PRE_ACTIVE effect becomes ACTIVED when
		// its GenID contains the TileID of the skill tile tied to curTile. That ID is the camp,
		// the separator and the two-digit index; for example, index 3 gives "03".
		var supFXsOnUnit = character.ActionController.SupFXsOnUnit;

		for (int i = 0; i < supFXsOnUnit.Count; i++)
		{
			if (supFXsOnUnit[i].State == SupFxState.PRE_ACTIVE && supFXsOnUnit[i].GenID.Contains(curTile.RelatedSkillTile.TileID))	// for Drop In
			{
				supFXsOnUnit[i].ReflectSupEffectState(SupFxState.ACTIVED);
				character.ShowSupportEffect(supFXsOnUnit[i].RefSkillUName);
			}
		}
	}




    //----------------------------------------------------------------
    // for Gizmos
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.1f);
    }




    //---------------------------------------------------------------- (이동) "mapIndex"
    public string TileID => $"{_camp}{SeparatorForTileID}{_index:D2}";
    /// <summary>
    /// Starts from the base cost of 1. Each move-cost effect reads its value from the second item
    /// of the parsed param. Under a weather skill, UP adds and DOWN subtracts the value for every
    /// character. With any other skill or none, the value is applied only when HasImmune is false.
    /// Example with a weather skill, one UP of 2 and one DOWN of 1: 1 + 2 − 1 = 2.
    /// </summary>
    public int MoveCost(bool HasImmune)
    {
		int cost = _moveCost;

		if (_supFXsOnTile == null)
		{
			return cost;
		}
		foreach (SupportEffect supFX in _supFXsOnTile)
		{
			SupportType supType = supFX.SupType;

			if (supType == SupportType.R_MOVCOST_UP || supType == SupportType.R_MOVCOST_DOWN)
			{
                int value = CommonMethods.ConvertSupParamToInt(supFX.Param).Item2;
                if (_refSkillOnTile != null && _refSkillOnTile.GeneratorType == SkillGeneratorType.Weather)	
				{
					if (supType == SupportType.R_MOVCOST_UP)						
					{
                        cost += value;
                    }
					else														
					{
                        cost -= value;
                    }
				}
				else if (HasImmune == false)
				{
                    cost += value;
                }
			}
		}

        return cost;		
    }

	public bool HasPull_Able(CharacterInStage character)
	{
		// Immune characters are never pulled, whatever the tile holds.
		if (character.HasImmune == true)
		{
			return false;
		}

        // Only the first R_PULL effect is considered. A pull effect left without a skill on the
        // tile pulls no one.
        SupportEffect supFX = _supFXsOnTile.Find(x => x.SupType == SupportType.R_PULL);
		if (supFX == null || _refSkillOnTile == null)
		{
			return false;
		}

		// The pick rule comes from the skill effect whose SupFxName matches the tile effect's
		// UName.
		MoveSkillEffect effect = System.Array.Find(_refSkillOnTile.MoveSkillEffects, x => x.SupFxName == supFX.UName);
		if (effect == null)	// 현재 버전에서는 MoveSkill 하나에 SupFX도 하나라 의미가 없긴 함
		{
			return false;
		}


        // for 시간을 기다려주는 아이
        if (effect.ParentMoveSkill.UName.Contains("mSkill_Bami_WaitMoment"))
        {
            return character.WantToEnter == true && character.Grade == CharacterGrade.NORMAL;
        }


        // ALL pulls everyone, WANT_ENTER pulls only characters that want to enter, and any other
        // pick type pulls no one.
        switch (effect.PickType)
		{
			case MSE_PickUnitType.ALL: return true;
			case MSE_PickUnitType.WANT_ENTER: return character.WantToEnter == true;

			default:
                return false;
		}
	}



	/// <summary>
	/// Same checks as HasPull_Able, applied to the R_DROPIN_ST effect and without the special skill
	/// case.
	/// </summary>
	public bool HasDropInST_Able(CharacterInStage character)
	{
		if (character.HasImmune == true)
		{
			return false;
		}

        SupportEffect supFX = _supFXsOnTile.Find(x => x.SupType == SupportType.R_DROPIN_ST);
        if (supFX == null || _refSkillOnTile == null)
        {
            return false;
        }

        MoveSkillEffect effect = System.Array.Find(_refSkillOnTile.MoveSkillEffects, x => x.SupFxName == supFX.UName);
        if (effect == null)
        {
            return false;
        }

        switch (effect.PickType)
        {
            case MSE_PickUnitType.ALL: return true;
            case MSE_PickUnitType.WANT_ENTER: return character.WantToEnter == true;

            default:
                return false;
        }
    }



	/// <summary>
	/// Same checks as HasDropInST_Able, applied to the R_WARP_ST effect.
	/// </summary>
	public bool HasWarp_Able(CharacterInStage character)
	{
		if (character.HasImmune == true)
		{
			return false;
		}

        SupportEffect supFX = _supFXsOnTile.Find(x => x.SupType == SupportType.R_WARP_ST);
        if (supFX == null || _refSkillOnTile == null)
        {
            return false;
        }

        MoveSkillEffect effect = System.Array.Find(_refSkillOnTile.MoveSkillEffects, x => x.SupFxName == supFX.UName);
        if (effect == null)
        {
            return false;
        }

        switch (effect.PickType)
        {
            case MSE_PickUnitType.ALL: return true;
            case MSE_PickUnitType.WANT_ENTER: return character.WantToEnter == true;

            default:
                return false;
        }
    }



	public bool HasEffectiveSpecialPath(CharacterInStage character)
	{
		// True when pull, drop-in or warp would take this character; the checks run in that order
		// and stop at the first true.
		if (HasPull_Able(character) || HasDropInST_Able(character) || HasWarp_Able(character))
		{
			return true;
		}

		return false;
	}





	public bool IsSelectable
	{
		get
		{
			// Nothing is selectable until a player move skill is chosen.
			MoveSkill curSkill = SkillManager.Instance.CurSelectedPlayerMoveSkill;
			if (curSkill == null)
			{
				return false;
			}
			// for Tutorial
			if (StageView.Instance.IsFreeMode == false && StageManager.Instance.NeedsTutorial)
			{
				string weekCode = RecordDataManager.Instance.CurWeekCode;
				int curTurnCount = CommonMethods.CurTurnCount;

				if (weekCode == "theme01_stage01")
				{
					switch (curTurnCount)
					{
						case 1: if (curSkill.GroupID != (int)SkillGroup.M_I_SIGNBOARD || Camp != CampType.SEASIDE || _closeTileRow != 11) return false; break;

						case 3: if (curSkill.GroupID != (int)SkillGroup.M_I_FOODSTALL || Camp != CampType.SEASIDE || _closeTileRow != 7) return false; break;

						case 4: if (curSkill.GroupID != (int)SkillGroup.M_I_SIGNBOARD || Camp != CampType.MOUNTAIN || _closeTileRow != 11) return false; break;

						case 5: if (curSkill.GroupID != (int)SkillGroup.M_I_CAFFEINE || Camp != CampType.MOUNTAIN || _closeTileRow != 9) return false; break;
					}
				}
				else if (weekCode == "theme04_stage03")
				{
					switch (curTurnCount)
					{
						case 1: if (curSkill.GroupID != (int)SkillGroup.M_I_SIGNBOARD || Camp != CampType.MOUNTAIN || _closeTileRow < 10) return false; break;

						case 2: if (curSkill.GroupID != (int)SkillGroup.M_L_PORTAL || Camp != CampType.SEASIDE || _closeTileRow != 11) return false; break;
					}
				}
				else if (weekCode == "theme11_stage04" && curTurnCount == 15)
				{
					if (curSkill.GroupID == (int)SkillGroup.M_L_PROMOTE && Camp != CampType.SEASIDE)
					{
						return false;
					}

					if (curSkill.GroupID == (int)SkillGroup.M_L_BUSKER && Camp != CampType.MOUNTAIN)
					{
						return false;
					}
				}
			}

			// 전략 - 공방스킬 비활성화 처리
			bool fillCase;
            // The skill's target type must match the tile kind: CITY skills need a CITY tile,
            // CROSSROAD skills need a CROSSROAD tile, and all other skills need a normal tile.
            switch (curSkill.TargetType)
			{
				case MSkillTargetType.CITY:			fillCase = _skillTileType != UsableTileType.CITY; break;

				case MSkillTargetType.CROSSROAD:	fillCase = _skillTileType != UsableTileType.CROSSROAD; break;

				default:							fillCase = _skillTileType != UsableTileType.NormalTile; break;
			}
			if (fillCase)
			{
				return false;
			}


			// An occupied tile cannot take a second skill.
			if (_refSkillOnTile != null)
			{
				return false;
			}

			// The portal skills have row floors: row 9 or higher for the base skill and row 7 or
			// higher for lv2.
			if (curSkill.UName == "mSkill_May_SimplePortal")
			{
				if (_closeTileRow < 9)
				{
					return false;
				}
			}
			else if (curSkill.UName == "mSkill_May_SimplePortal_lv2")
			{
                if (_closeTileRow < 7)
                {
                    return false;
                }
            }

            return true;
		}
	}
}
