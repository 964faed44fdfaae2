/*
 * Runs the overhead HUD that follows one stage character. Activate binds a character, subscribes
 * to path and support-effect events, and builds the indicator and effect icons; DeActivate must
 * undo those subscriptions before returning the HUD to its pool. Each LateUpdate projects the
 * character's world position through the main camera into the UI camera, and deactivates the HUD
 * once the character is gone, useless or staying. Support-effect changes refresh the effect icons,
 * float text for newly reserved effects, and the balloon dimming.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterHUD : MonoBehaviour
{
	private CharacterInStage _target;

	private Camera _camera;

	public CharacterHUDType characterHudType;

	public CharacterHUDIndicator hudIndicator;

	public List<UISprite> stateInfoList = new List<UISprite>();

	public UIGrid skillEffectGrid;

	public List<SkillEffectIcon> effectIcons = new List<SkillEffectIcon>();

	public GameObject unitStatusInfo;

	public UILabel statusDex;

	public UILabel statusAtk;

	private float _targetHeight;

	private float _targetWidth;

	private GetSkillEffect _refTextEffect;

	private CharacterExpression _refCharExpression;

	private void Start()
	{
		_camera = Camera.main;
		if (_camera == null)
		{
			Debug.LogError("UI Main Camera is null");
		}
		Invoke("RepositionSkillEffectGrid", 0.2f);
	}

	private void RepositionSkillEffectGrid()
	{
		skillEffectGrid.Reposition();
	}

	/// <summary>
	/// Init and the indicator read _target, so it has to be assigned before they run; every
	/// subscription added here is removed in DeActivate, and a second Activate without DeActivate
	/// in between would subscribe the handlers twice.
	/// </summary>
	public void Activate(CharacterInStage target)
	{
		_target = target;
		CharacterManager.Instance.OnCalculateAllPathOfChars += UpdateIndicators;
		_target.ActionController.OnPathChange += UpdateUIBySupportEffect;
		_target.ActionController.OnSupEffectChange += SetEffectIcons;
		stateInfoList.Clear();
		Init();
		target.RecordCharHud(this);
		base.gameObject.SetActive(value: true);
		ShowHUDIndicator();
		SetEffectIcons();
	}

	/// <summary>
	/// Finishes any running expression, drops the event subscriptions and the target, hides the HUD
	/// and hands it back to CharacterHUDPool; the target must still be set when this runs, since
	/// its ActionController is needed to unsubscribe.
	/// </summary>
	public void DeActivate()
	{
		if (_refCharExpression != null)
		{
			_refCharExpression.OnFinished();
		}
		CharacterManager.Instance.OnCalculateAllPathOfChars -= UpdateIndicators;
		_target.ActionController.OnPathChange -= UpdateUIBySupportEffect;
		_target.ActionController.OnSupEffectChange -= SetEffectIcons;
		_target = null;
		base.gameObject.SetActive(value: false);
		CharacterHUDPool.Instance.DeSpawn(this);
		SetCantEnterImg(isTrue: false);
	}

	private void Init()
	{
		_targetWidth = 36f;
		// The indicator height comes from the sprite height above an 80-pixel base, scaled and
		// lowered by 48, then capped at 48. For example PixelSize.y 150 with scale 0.8 gives (70 ×
		// 0.8) − 48 = 8, while PixelSize.y 200 at scale 1 gives 72, which is clamped to 48.
		_targetHeight = (_target.PixelSize.y - 80f) * _target.transform.localScale.y - 48f;
		if (_targetHeight > 48f)
		{
			_targetHeight = 48f;
		}
		hudIndicator.InitIndicator(_target, _targetWidth, _targetHeight);
		for (int i = 0; i < effectIcons.Count; i++)
		{
			// Icons are reset in list order, and the loop returns from Init at the first null
			// entry, so the status panel lines below only run when the list holds no null.
			if (!(effectIcons[i] == null))
			{
				effectIcons[i].Init();
				continue;
			}
			return;
		}
		unitStatusInfo.SetActive(value: false);
		unitStatusInfo.GetComponent<UISprite>().color = DICommonResourceNames.GetUnitGradeColor(_target.Grade, true);
	}

	private void LateUpdate()
	{
		if (_camera == null)
		{
			return;
		}
		if (_target == null || _target.IsUseless || _target.State == CharStateInStage.Staying)
		{
			DeActivate();
			return;
		}
		// Converts world to viewport with the main camera, then viewport back to world with the UI
		// camera, so the HUD sits over the character on the UI layer.
		Vector3 hudPos = _camera.WorldToViewportPoint(_target.transform.position);
		hudPos = UICamera.mainCamera.ViewportToWorldPoint(hudPos);
		base.transform.position = hudPos;
	}

	public void UpdateUIBySupportEffect()
	{
		// Dimming only applies while an attribute-up support effect is reserved on the unit;
		// otherwise the balloon is always fully opaque.
		if (_target.ActionController.SupFXsOnUnit.Find((SupportEffect x) => x.SupType == SupportType.U_ATTR_UP && x.State == SupFxState.RESERVED) != null)
		{
			TileMap stageTileMap = ((!StageView.Instance.IsFreeMode) ? StageManager.Instance.tileMap : FM_StageManager.Instance.fmTileMap);
			// The balloon dims to 0.65 when the unit's wish to enter disagrees with whether its
			// score reaches the entry threshold, for example wanting to enter with a score below
			// it; when the two agree it stays at 1.
			if (_target.WantToEnter && _target.AttrScore < stageTileMap.BasisScoreToEnter)
			{
				hudIndicator.SetBalloonAlpha(0.65f);
			}
			else if (!_target.WantToEnter && _target.AttrScore >= stageTileMap.BasisScoreToEnter)
			{
				hudIndicator.SetBalloonAlpha(0.65f);
			}
			else
			{
				hudIndicator.SetBalloonAlpha(1f);
			}
		}
		else
		{
			hudIndicator.SetBalloonAlpha(1f);
		}
	}

	private void UpdateIndicators()
	{
		hudIndicator.UpdateUI(_target);
	}

	private void SetEffectIcons()
	{
		// Only effects that have an icon are shown; the i-th such effect goes to the i-th icon
		// slot, effects beyond the number of slots are not shown, and leftover slots are hidden.
		List<SupportEffect> curSups = _target.ActionController.SupFXsOnUnit.FindAll((SupportEffect x) => !string.IsNullOrEmpty(x.ImgIcon));
		List<string> reservedFxDescs = new List<string>();
		for (int i = 0; i < effectIcons.Count; i++)
		{
			if (curSups.Count > i)
			{
				SupportEffect supportEffect = curSups[i];
				string fxDesc = UITextReplacer.ReplaceToRichText(supportEffect.L10N_SetFxDesc, false);
				// A description is collected only when the slot actually changed (SetEffectState
				// returned true) and the effect is reserved, so an unchanged reserved effect does
				// not float its text again.
				if (effectIcons[i].SetEffectState(supportEffect, supportEffect.State, supportEffect.RemainedTurn) && supportEffect.State == SupFxState.RESERVED)
				{
					reservedFxDescs.Add(fxDesc);
				}
			}
			else
			{
				effectIcons[i].SetEffectState(null);
			}
		}
		if (reservedFxDescs.Count > 0)
		{
			string effectText = "";
			// Descriptions are joined with newlines, for example two reserved effects give "A\nB"
			// as one floating text.
			for (int j = 0; j < reservedFxDescs.Count; j++)
			{
				if (j >= 1)
				{
					effectText += "\n";
				}
				effectText += reservedFxDescs[j];
			}
			ShowEffectText(effectText);
		}
		skillEffectGrid.Reposition();
		UpdateUIBySupportEffect();
	}

	public void ShowEffectText(string textEffect)
	{
		// While a text effect is still playing it is replayed with the new text instead of
		// spawning another; its completion callback clears the reference so the next call spawns a
		// fresh one.
		if (_refTextEffect != null)
		{
			_refTextEffect.Play(textEffect, delegate
			{
				_refTextEffect = null;
			});
			return;
		}
		Component spawned = UILoader.SpawnByPath("Prefabs/Effects/GetSkillEffect");
		spawned.transform.SetParent(base.transform);
		spawned.transform.localScale = Vector3.one;
		spawned.transform.localPosition = new Vector3(0f, 44f, 0f);
		GetSkillEffect skillEffect = spawned.GetComponent<GetSkillEffect>();
		skillEffect.Play(textEffect, delegate
		{
			_refTextEffect = null;
		});
		_refTextEffect = skillEffect;
	}

	public void ShowExpression(CharExpressionType expType)
	{
		// Only one expression is shown at a time; a call made while one is still playing is
		// ignored.
		if (!(_refCharExpression != null))
		{
			Component spawned = UILoader.SpawnByPath("Prefabs/Effects/CharacterExpression");
			spawned.transform.SetParent(base.transform);
			spawned.transform.localScale = Vector3.one;
			spawned.transform.localPosition = new Vector3(0f, 60f, 0f);
			CharacterExpression expression = spawned.GetComponent<CharacterExpression>();
			expression.Play(expType, _target.Camp, delegate
			{
				_refCharExpression = null;
			});
			_refCharExpression = expression;
		}
	}

	public void ShowHUDIndicator()
	{
		hudIndicator.SetBalloonAlpha(1f);
		skillEffectGrid.gameObject.SetActive(value: true);
	}

	public void HideHUDIndicator()
	{
		hudIndicator.SetBalloonAlpha(0f);
		skillEffectGrid.gameObject.SetActive(value: false);
	}

	public void ShowStatusInfo(int movePower, int combatPower)
	{
		unitStatusInfo.SetActive(value: true);
		statusDex.text = movePower.ToString();
		statusAtk.text = combatPower.ToString();
	}

	public void HideStatusInfo()
	{
		unitStatusInfo.SetActive(value: false);
	}

	public void SetCantEnterImg(bool isTrue)
	{
		hudIndicator.SetCantEnterImg(isTrue);
	}
}
