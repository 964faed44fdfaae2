/*
 * Displays one support effect as an icon whose alpha follows the effect's state, plays a scale
 * tween when the effect becomes active, and shows a tooltip for the effect on hover.
 * SetEffectState reports whether the shown icon changed, which the character HUD uses to decide
 * when to float an effect's text.
 */
using UnityEngine;

public class SkillEffectIcon : MonoBehaviour
{
	public UISprite _effectIcon;

	private SupFxState curState;

	private SupportEffect _refSupEffect;

	public void Init()
	{
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Returns true when the display changed: for a null or icon-less effect it returns whether the
	/// icon was visible before being hidden, for the same icon and state already shown it returns
	/// false, and otherwise true.
	/// </summary>
	public bool SetEffectState(SupportEffect supportEffect, SupFxState effectState = SupFxState.NORMAL, int remainedTurn = -1)
	{
		bool result = false;
		if (supportEffect == null || string.IsNullOrEmpty(supportEffect.ImgIcon))
		{
			result = base.gameObject.activeSelf;
			Hide();
		}
		else
		{
			string imgIcon = supportEffect.ImgIcon;
			if (base.gameObject.activeSelf && imgIcon == _effectIcon.spriteName && effectState == curState)
			{
				return false;
			}
			base.gameObject.SetActive(value: true);
			float alpha = 0f;
			// Reserved effects show at 0.7 alpha and pre-active or active ones at 1; any other
			// state leaves alpha 0, so the object is active but the icon is invisible.
			switch (effectState)
			{
			case SupFxState.RESERVED:
				alpha = 0.7f;
				break;
			case SupFxState.PRE_ACTIVE:
				alpha = 1f;
				break;
			case SupFxState.ACTIVED:
				alpha = 1f;
				// The scale tween plays only on the transition into ACTIVED, not on repeated
				// updates that stay active.
				if (curState != SupFxState.ACTIVED)
				{
					TweenScale scaleTween = GetComponent<TweenScale>();
					scaleTween.ResetToBeginning();
					scaleTween.PlayForward();
				}
				break;
			}
			_effectIcon.alpha = alpha;
			// A positive turn count becomes text such as "3T"; zero or the default −1 gives empty
			// text.
			if (remainedTurn > 0)
			{
				SetIconInfo(imgIcon, $"{remainedTurn}T");
			}
			else
			{
				SetIconInfo(imgIcon, "");
			}
			curState = effectState;
			result = true;
			_refSupEffect = supportEffect;
		}
		return result;
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
		curState = SupFxState.NORMAL;
		_refSupEffect = null;
	}

	public void SetIconInfo(string iconName, string text)
	{
		_effectIcon.spriteName = iconName;
	}

	private void OnHover(bool isHover)
	{
		if (isHover)
		{
			if (_refSupEffect != null)
			{
				CommonToolTip.Instance.Show(Localization.Get(_refSupEffect.StrName, true), _refSupEffect.L10N_Desc, base.gameObject.transform.position);
			}
		}
		else
		{
			// Leaving the hover always hides the shared tooltip, even when no effect was set.
			CommonToolTip.Instance.Hide();
		}
	}
}
