/*
 * Fills a favour gauge, a face sprite and three story-unlock markers from either a live stage
 * character or a saved record. Both SetFavorScore overloads first call SetFavorScoreGraph to show
 * or hide the panel by grade. They then light the first cells of the gauge up to the maximum
 * score, reposition the grid, and place each marker at its unlock score times the cell width. The
 * live overload asks the character for its progress and can yield three marker states; the record
 * overload derives progress from UnlockPsStep alone.
 */
using UnityEngine;

/// <summary>
/// Affection gauge and story-unlock markers; only RARE and UNIQUE grades show it.
/// </summary>
public class UICharacterFavorScore : MonoBehaviour
{
	[SerializeField]
	private UISprite[] _imgFavorScore;

	[SerializeField]
	private UISprite _imgScoreFace;

	[SerializeField]
	private UISprite[] _imgFavorGauges;

	[SerializeField]
	private UIGrid _favorCanGrid;

	[SerializeField]
	private UISprite _imgFavorGaugeBg;

	public void SetFavorScore(CharacterInStage refCharacter)
	{
		// In free mode the panel is hidden and nothing else is updated, so a later call outside
		// free mode is needed to refresh it.
		if (StageView.Instance.IsFreeMode)
		{
			base.gameObject.SetActive(value: false);
			return;
		}
		SetFavorScoreGraph(refCharacter.Grade);
		// This leaves the gauges and markers untouched for grades at or below NORMAL.
		if (refCharacter.Grade <= CharacterGrade.NORMAL)
		{
			return;
		}
		for (int i = 0; i < _imgFavorGauges.Length; i++)
		{
			// Gauge cells beyond the maximum are hidden; filled cells are the first FavorScore
			// ones.
			if (i < refCharacter.GetMaxFavorScore)
			{
				_imgFavorGauges[i].gameObject.SetActive(value: true);
				if (i < refCharacter.FavorScore)
				{
					_imgFavorGauges[i].color = UIColor.Brown600;
				}
				else
				{
					_imgFavorGauges[i].color = UIColor.Brown300;
				}
			}
			else
			{
				_imgFavorGauges[i].gameObject.SetActive(value: false);
			}
		}
		_favorCanGrid.Reposition();
		// Three rank markers; non-unique characters hide the third. Each marker's x is (unlock
		// score - 1) * cell width, e.g. score 4 with width 20 gives 60.
		for (int j = 0; j < 3; j++)
		{
			FavorRank refScore = (FavorRank)j;
			// The hidden third marker is still positioned, using row 1 of the unlock table.
			if (refCharacter.Grade != CharacterGrade.UNIQUE && j == 2)
			{
				SetFavorScoreState(-1, _imgFavorScore[j], (DIConstants.UnlockInfos_FavorScore_Story[1, j] - 1) * (int)_favorCanGrid.cellWidth);
				continue;
			}
			// Both flags true gives state 2, enough favour without the cleared story gives 1, and
			// anything else gives 0. Per SetFavorScoreState, only state 0 leaves the marker
			// visible.
			var (hasEnoughFavor, hasClearedHpn) = refCharacter.FindUnlockStoryProgressInfo(refScore);
			int state;
			if (hasEnoughFavor && hasClearedHpn)
			{
				state = 2;
			}
			else if (hasEnoughFavor && !hasClearedHpn)
			{
				state = 1;
			}
			else
			{
				state = 0;
			}
			// Row 0 of the unlock table serves UNIQUE and row 1 serves every other grade, while
			// the column is the rank index j.
			SetFavorScoreState(state, _imgFavorScore[j], (DIConstants.UnlockInfos_FavorScore_Story[(refCharacter.Grade == CharacterGrade.UNIQUE) ? 0 : 1, j] - 1) * (int)_favorCanGrid.cellWidth);
		}
		// The face sprite name uses the rank's integer value, so rank value 2 gives
		// "favorscore_lvl_2".
		_imgScoreFace.spriteName = $"favorscore_lvl_{(int)refCharacter.CurFavorRank}";
	}

	public void SetFavorScore(CharacterRecordData refCharacter)
	{
		CharacterData characterData = TableDataManager.Instance.FindCharacterData(refCharacter.UName);
		SetFavorScoreGraph(characterData.grade);
		if (characterData.grade <= CharacterGrade.NORMAL)
		{
			return;
		}
		// This overload takes the maximum from the grade rather than from the character. Unlike
		// the live overload, it also resizes the background and tints empty cells Brown200.
		int maxFavorScore = DIConstants.MaxFavorScore_Story((int)characterData.grade);
		for (int i = 0; i < _imgFavorGauges.Length; i++)
		{
			if (i < maxFavorScore)
			{
				_imgFavorGauges[i].gameObject.SetActive(value: true);
				if (i < refCharacter.FavorScore)
				{
					_imgFavorGauges[i].color = UIColor.Brown600;
				}
				else
				{
					_imgFavorGauges[i].color = UIColor.Brown200;
				}
			}
			else
			{
				_imgFavorGauges[i].gameObject.SetActive(value: false);
			}
		}
		// Background height grows with the maximum score plus a fixed 72 of padding, e.g. 5 cells
		// of 30 give 222.
		_imgFavorGaugeBg.height = maxFavorScore * (int)_favorCanGrid.cellHeight + 72;
		_favorCanGrid.Reposition();
		for (int j = 0; j < 3; j++)
		{
			FavorRank refScore = (FavorRank)j;
			if (characterData.grade != CharacterGrade.UNIQUE && j == 2)
			{
				SetFavorScoreState(-1, _imgFavorScore[j], (DIConstants.UnlockInfos_FavorScore_Story[1, j] - 1) * (int)_favorCanGrid.cellWidth);
				continue;
			}
			// A record only knows its unlock step, so a marker here is either 2 (hidden) or 0
			// (shown) and never 1.
			int state = (FindUnlockStoryProgressInfo(refCharacter, refScore) ? 2 : 0);
			SetFavorScoreState(state, _imgFavorScore[j], (DIConstants.UnlockInfos_FavorScore_Story[(characterData.grade == CharacterGrade.UNIQUE) ? 0 : 1, j] - 1) * (int)_favorCanGrid.cellWidth);
		}
		_imgScoreFace.spriteName = $"favorscore_lvl_{(int)GetFavorRank(characterData.grade, refCharacter)}";
	}

	/// <summary>
	/// Maps the unlock step to a face rank. RARE needs step 2 for LOVE; UNIQUE gets LOVE at step 3
	/// and LIKE at step 2. Any other step or grade gives NORMAL, so a UNIQUE at step 1 shows
	/// NORMAL.
	/// </summary>
	private FavorRank GetFavorRank(CharacterGrade grade, CharacterRecordData refCharacter)
	{
		switch (grade)
		{
		case CharacterGrade.RARE:
			if (refCharacter.UnlockPsStep != 2)
			{
				return FavorRank.NORMAL;
			}
			return FavorRank.LOVE;
		case CharacterGrade.UNIQUE:
			if (refCharacter.UnlockPsStep == 3)
			{
				return FavorRank.LOVE;
			}
			if (refCharacter.UnlockPsStep != 2)
			{
				return FavorRank.NORMAL;
			}
			return FavorRank.LIKE;
		case CharacterGrade.STORY:
			Debug.Log("#### GetFavorRank STORY");
			return FavorRank.NORMAL;
		default:
			return FavorRank.NORMAL;
		}
	}

	/// <summary>
	/// A rank counts as unlocked when the step is at least rank + 1.
	/// </summary>
	private bool FindUnlockStoryProgressInfo(CharacterRecordData refCharacter, FavorRank targetRank)
	{
		// The rank is cast from the loop index, so the marker at j = 1 needs step 2 or more.
		int targetStep = (int)(targetRank + 1);
		return refCharacter.UnlockPsStep >= targetStep;
	}

	private void SetFavorScoreGraph(CharacterGrade targetGrade)
	{
		switch (targetGrade)
		{
		case CharacterGrade.RARE:
		case CharacterGrade.UNIQUE:
			Show();
			break;
		case CharacterGrade.STORY:
			Debug.Log("#### SetFavorScoreGraph For Story");
			Hide();
			break;
		default:
			Hide();
			break;
		}
	}

	/// <summary>
	/// Only state 0 shows the marker; the -1, 1 and 2 states all hide it, though position is set in
	/// every case.
	/// </summary>
	private void SetFavorScoreState(int state, UISprite targetSprite, int posX)
	{
		switch (state)
		{
		case -1:
			targetSprite.gameObject.SetActive(value: false);
			break;
		case 0:
			targetSprite.gameObject.SetActive(value: true);
			break;
		case 1:
			targetSprite.gameObject.SetActive(value: false);
			break;
		case 2:
			targetSprite.gameObject.SetActive(value: false);
			break;
		}
		// Only x changes here: y is kept, and z becomes 0 because of the two-argument Vector3.
		targetSprite.transform.localPosition = new Vector3(posX, targetSprite.transform.localPosition.y);
	}

	public void Show()
	{
		base.gameObject.SetActive(value: true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
	}
}
