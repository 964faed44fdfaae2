/*
 * Shows a character's thumbnail sprite on a grade-coloured background, either from a stage
 * character, from a bare character name, or as an empty slot. Pressing the thumbnail shows the
 * character tooltip only when it was set from a stage character, because the other two paths clear
 * the stored reference.
 */
using UnityEngine;

public class CharacterThumbnail : MonoBehaviour
{
	private static readonly string _strsprite_prefix = "ui_thumb_";

	private static readonly string _str_bgsprite_prefix = "ui_unitThumb_bg_";

	private static readonly string _str_sprite_empty = "ui_unitThumb_bg_empty_white";

	[SerializeField]
	protected UISprite characterThumb;

	[SerializeField]
	protected UISprite characterThumbBg;

	private protected CharacterInStage refCharacter;

	public virtual void SetCharacterThumbnail(CharacterInStage character)
	{
		// A null character leaves the thumbnail exactly as it was; SetEmpty is the way to clear
		// it.
		if (character != null)
		{
			characterThumb.gameObject.SetActive(value: true);
			characterThumb.spriteName = character.ThumbName;
			// The background name is the prefix plus the lower-cased grade name, for example a
			// grade named UNIQUE gives "ui_unitThumb_bg_unique".
			characterThumbBg.spriteName = _str_bgsprite_prefix + character.Grade.ToString().ToLower();
			characterThumbBg.color = Color.white;
			refCharacter = character;
		}
	}

	public virtual void SetEmpty()
	{
		characterThumbBg.spriteName = _str_sprite_empty;
		characterThumbBg.color = UIColor.Empty;
		characterThumb.gameObject.SetActive(value: false);
		refCharacter = null;
	}

	public void SetCharacterThumbnailByUName(string char_UName)
	{
		if (char_UName == null)
		{
			return;
		}
		// Names containing "N" use the "_skin01" variant of the thumbnail sprite.
		if (!char_UName.Contains("N"))
		{
			characterThumb.spriteName = _strsprite_prefix + char_UName;
		}
		else
		{
			characterThumb.spriteName = _strsprite_prefix + char_UName + "_skin01";
		}
		// Checks run in order: "U" or "officer" gives unique, then "S" gives story, then "R" gives
		// rare, else normal; a name holding both "S" and "R" is therefore story, and the checks
		// are case-sensitive.
		string grade = ((char_UName.Contains("U") || char_UName.Contains("officer")) ? "unique" : ((!char_UName.Contains("S")) ? ((!char_UName.Contains("R")) ? "normal" : "rare") : "story"));
		characterThumbBg.spriteName = _str_bgsprite_prefix + grade;
		characterThumbBg.color = Color.white;
		characterThumb.gameObject.SetActive(value: true);
		refCharacter = null;
	}

	private void OnPress(bool isPressed)
	{
		if (isPressed && refCharacter != null)
		{
			CharacterInfoToolTip.Instance.Show(refCharacter, base.transform.position);
		}
	}
}
