/*
 * Fills a character thumbnail from a live stage character, a spawn ID, spawn data or a table name,
 * building the background sprite from the lowercased grade. These setters put background alpha
 * back to 1, undoing SetEmpty's 0.15, except on a null character. SetLocked picks a locked
 * background from whichever grade was stored. Pressing shows the tooltip only while a stage
 * character is held, which only the first setter stores and SetEmpty clears.
 */
using UnityEngine;

public class UICharacterThumb : MonoBehaviour
{
	[SerializeField]
	private UISprite _characterThumb;

	[SerializeField]
	private UISprite _characterThumbBg;

	private CharacterInStage _refCharacter;

	private CharacterGrade _refCharacterGrade;

	public void SetCharacterThumbnail(CharacterInStage character)
	{
		// A null character only hides the portrait; the background and the stored character stay
		// as they were.
		if (character == null)
		{
			Debug.Log("Error: character error");
			_characterThumb.gameObject.SetActive(value: false);
			return;
		}
		_characterThumb.gameObject.SetActive(value: true);
		_characterThumbBg.alpha = 1f;
		_characterThumb.spriteName = character.ThumbName;
		_characterThumbBg.spriteName = "ui_unitThumb_bg_" + character.Grade.ToString().ToLower();
		_refCharacter = character;
		_characterThumb.gameObject.SetActive(value: true);
	}

	public void SetCharacterThumbnail(string spawnID)
	{
		_characterThumb.gameObject.SetActive(value: true);
		_characterThumbBg.alpha = 1f;
		CharacterSpawnData characterSpawnData = SpawnManager.Instance.AllCharSpawnData.Find((CharacterSpawnData x) => x.SpawnID == spawnID);
		if (characterSpawnData == null)
		{
			Debug.Log("Failed to find charSpawnData");
		}
		else
		{
			SetCharacterThumbnailBySpawnData(characterSpawnData);
		}
	}

	public void SetCharacterThumbnailBySpawnData(CharacterSpawnData charSpawnData)
	{
		_characterThumb.gameObject.SetActive(value: true);
		_characterThumbBg.alpha = 1f;
		_characterThumb.spriteName = charSpawnData.ThumbName;
		// When a NORMAL-grade portrait sprite is missing from the atlas, the spawn data itself is
		// switched to skin "01" and its new ThumbName is used, so the change stays on that object.
		if (_characterThumb.GetSprite(charSpawnData.ThumbName) == null && charSpawnData.Grade == CharacterGrade.NORMAL)
		{
			Debug.Log("No ThumbnailFile(Normal) of " + charSpawnData.UName + ", ThumbName : " + charSpawnData.ThumbName);
			charSpawnData.ForceToChangeSkinForNormal("01");
			_characterThumb.spriteName = charSpawnData.ThumbName;
		}
		_characterThumbBg.spriteName = "ui_unitThumb_bg_" + charSpawnData.Grade.ToString().ToLower();
		_characterThumb.gameObject.SetActive(value: true);
	}

	public void SetCharacterThumbnailByUName(string uName)
	{
		_characterThumb.gameObject.SetActive(value: true);
		_characterThumbBg.alpha = 1f;
		CharacterData characterData = TableDataManager.Instance.FindCharacterData(uName);
		if (characterData == null)
		{
			Debug.Log(uName + " might be a wrong name.");
			return;
		}
		// Non-NORMAL grades use the plain name sprite. NORMAL grades try the name plus "_skin" and
		// the table's skinID, falling back to "_skin01" when that sprite is absent.
		if (characterData.grade != CharacterGrade.NORMAL)
		{
			_characterThumb.spriteName = "ui_thumb_" + uName;
		}
		else
		{
			string skinSpriteName = "ui_thumb_" + uName + "_skin" + characterData.skinID;
			if (_characterThumb.GetSprite(skinSpriteName) == null)
			{
				_characterThumb.spriteName = "ui_thumb_" + uName + "_skin01";
			}
			else
			{
				_characterThumb.spriteName = skinSpriteName;
			}
		}
		_characterThumbBg.spriteName = "ui_unitThumb_bg_" + characterData.grade.ToString().ToLower();
		_refCharacterGrade = characterData.grade;
	}

	public void SetLocked()
	{
		_characterThumb.gameObject.SetActive(value: false);
		// The stored stage character's grade wins. Otherwise the grade saved by
		// SetCharacterThumbnailByUName is used, and NORMAL gets the plain locked sprite.
		if (_refCharacter != null)
		{
			_characterThumbBg.spriteName = "ui_unitThumb_bg_locked_" + _refCharacter.Grade.ToString().ToLower();
		}
		else if (_refCharacterGrade != CharacterGrade.NORMAL)
		{
			_characterThumbBg.spriteName = "ui_unitThumb_bg_locked_" + _refCharacterGrade.ToString().ToLower();
		}
		else
		{
			_characterThumbBg.spriteName = "ui_unitThumb_bg_locked";
		}
	}

	public void SetEmpty()
	{
		_characterThumb.gameObject.SetActive(value: false);
		_characterThumbBg.spriteName = "ui_unitThumb_bg_empty_white";
		_characterThumbBg.alpha = 0.15f;
		_refCharacter = null;
	}

	private void OnPress(bool isPressed)
	{
		if (isPressed && _refCharacter != null)
		{
			CharacterInfoToolTip.Instance.Show(_refCharacter, base.transform.position);
		}
	}
}
