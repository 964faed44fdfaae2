/*
 * Shows one battle participant as a thumbnail token, possibly stacked with a count badge.
 * SetCharacterThumbnail fills the sprites and stores the character, battle ID and count. DrawToken
 * then either takes one off a stack or plays a fly-off animation; when that animation ends, it
 * hides the token and asks BattleWindow to reposition its token list. The hover and press handlers
 * read the character stored by SetCharacterThumbnail, and HideCharacterThumbnail clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleCharacterThumb : MonoBehaviour
{
	[SerializeField]
	private UISprite characterThumb;

	[SerializeField]
	private UISprite characterThumbBg;

	[SerializeField]
	private UISprite characterMultiple;

	[SerializeField]
	private UILabel labelMultiple;

	public string RefBattleID;

	public bool IsInDrawing;

	public bool IsMultiple;

	public int NumOfTokens;

	private CharacterForBattle _refCharacter;

	public void SetCharacterThumbnail(CharacterForBattle uiBTCharacter, bool isMultiple = false, int numMultiple = 1)
	{
		// A player character with a Body gets its own thumb and a background named by its
		// lowercased grade, e.g. a grade printing as "Rare" gives "ui_unitThumb_bg_rare". NPCs, or
		// characters without a Body, pick art by skill name, and unknown names fall back to the
		// guard art.
		if (uiBTCharacter.Body != null && !uiBTCharacter.IsNPC)
		{
			characterThumb.spriteName = uiBTCharacter.Body.ThumbName;
			characterThumbBg.spriteName = "ui_unitThumb_bg_" + uiBTCharacter.Body.Grade.ToString().ToLower();
		}
		else
		{
			switch (uiBTCharacter.RefSkillUNameForNPC)
			{
			case "bSkill_Inn_Guard":
			case "bSkill_Inn_Guard_lv2A":
			case "bSkill_Inn_Guard_lv2B":
			case "bSkill_Inn_Guard_lv3":
				characterThumb.spriteName = "ui_thumb_guard";
				characterThumbBg.spriteName = "ui_unitThumb_bg_rare";
				break;
			case "bSkill_Inn_Barrier":
				characterThumb.spriteName = "ui_thumb_barrier";
				characterThumbBg.spriteName = "ui_unitThumb_bg_rare";
				break;
			case "bSkill_Butter_Engagement":
			case "bSkill_Butter_Engagement_lv2":
				characterThumb.spriteName = "ui_thumb_innButter";
				characterThumbBg.spriteName = "ui_unitThumb_bg_rare";
				break;
			default:
				characterThumb.spriteName = "ui_thumb_guard";
				characterThumbBg.spriteName = "ui_unitThumb_bg_rare";
				break;
			}
		}
		characterThumb.gameObject.SetActive(value: true);
		characterThumbBg.gameObject.SetActive(value: true);
		// Restores full opacity so a reused token starts visible.
		characterThumbBg.alpha = 1f;
		RefBattleID = uiBTCharacter.BattleID;
		_refCharacter = uiBTCharacter;
		IsInDrawing = false;
		IsMultiple = isMultiple;
		characterMultiple.gameObject.SetActive(isMultiple);
		labelMultiple.gameObject.SetActive(isMultiple);
		// NumOfTokens takes numMultiple either way; only stacked tokens show and animate the
		// badge.
		if (isMultiple)
		{
			ModifyTextAndAnimation(labelMultiple, numMultiple.ToString());
			NumOfTokens = numMultiple;
		}
		else
		{
			labelMultiple.text = "";
			NumOfTokens = numMultiple;
		}
	}

	public void HideCharacterThumbnail()
	{
		labelMultiple.text = "";
		characterThumb.gameObject.SetActive(value: false);
		characterThumbBg.gameObject.SetActive(value: false);
		RefBattleID = "";
		_refCharacter = null;
	}

	public void DrawToken(List<BtCharThumbFXType> fxTypes)
	{
		// A stacked token loses one count per draw unless AVOID is present, with a short up-left
		// hop and bounce back. At a count of 1 the badge hides and IsMultiple turns off, so the
		// next draw takes the removal path: 3 → 2 → 1, then fly-off.
		if (IsMultiple)
		{
			if (fxTypes.Exists((BtCharThumbFXType x) => x == BtCharThumbFXType.AVOID))
			{
				Debug.Log("회피");
			}
			else
			{
				fxTypes.Exists((BtCharThumbFXType x) => x == BtCharThumbFXType.PROVOKE);
				NumOfTokens--;
				ModifyTextAndAnimation(labelMultiple, NumOfTokens.ToString());
				TweenPosition.Begin(base.gameObject, 0.05f, base.transform.localPosition + new Vector3(-10f, 30f, 0f)).SetOnFinished(delegate
				{
					TweenPosition.Begin(base.gameObject, 0.05f, base.transform.localPosition + new Vector3(10f, -30f, 0f)).method = UITweener.Method.BounceOut;
				});
				if (NumOfTokens == 1)
				{
					IsMultiple = false;
					characterMultiple.gameObject.SetActive(value: false);
					labelMultiple.gameObject.SetActive(value: false);
				}
				return;
			}
		}
		// Marks the removal animation as running; an AVOID result clears it at once.
		IsInDrawing = true;
		if (fxTypes.Exists((BtCharThumbFXType x) => x == BtCharThumbFXType.AVOID))
		{
			Debug.Log("회피");
			IsInDrawing = false;
			return;
		}
		fxTypes.Exists((BtCharThumbFXType x) => x == BtCharThumbFXType.PROVOKE);
		// Flies up 120 units with a random sideways drift between -60 and 60 over 0.3s, doubles in
		// scale, then fades to 0 after a 0.15s delay.
		TweenPosition.Begin(base.gameObject, 0.3f, new Vector3(base.transform.localPosition.x + Random.Range(-60f, 60f), base.transform.localPosition.y + 120f, base.transform.localPosition.z)).method = UITweener.Method.EaseOut;
		TweenScale.Begin(base.gameObject, 0.05f, Vector3.one * 2f);
		TweenAlpha tweenAlpha = TweenAlpha.Begin(base.gameObject, 0.15f, 0f, 0f);
		tweenAlpha.delay = 0.15f;
		// Once the fade ends the token is deactivated and holds no character until
		// SetCharacterThumbnail runs again; only then is the list repositioned.
		tweenAlpha.SetOnFinished(delegate
		{
			base.gameObject.SetActive(value: false);
			HideCharacterThumbnail();
			BattleWindow.Instance.RepositionTokenList();
		});
	}

	/// <summary>
	/// Changes the text only when it differs, and then replays the label's TweenScale from its
	/// start if it has one, so setting the same value gives no pulse.
	/// </summary>
	private void ModifyTextAndAnimation(UILabel targetLabel, string modText)
	{
		bool isTextChanged = false;
		if (modText != targetLabel.text)
		{
			isTextChanged = true;
		}
		if (isTextChanged)
		{
			targetLabel.text = modText;
			TweenScale scaleTween = targetLabel.gameObject.GetComponent<TweenScale>();
			if (!(scaleTween == null))
			{
				scaleTween.ResetToBeginning();
				scaleTween.PlayForward();
			}
		}
	}

	private void OnHover(bool isOver)
	{
		// NPC tokens show an empty tooltip name.
		string tooltipName = !_refCharacter.IsNPC ? _refCharacter.Body.CharName : "";
		if (isOver)
		{
			CommonToolTip.Instance.Show(tooltipName, base.transform.position);
		}
		else
		{
			CommonToolTip.Instance.Hide();
		}
	}

	private void OnPress(bool isPress)
	{
		if (isPress)
		{
			CharacterInfoToolTip.Instance.Show(_refCharacter.Body, base.transform.position);
		}
	}
}
