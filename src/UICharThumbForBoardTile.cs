/*
 * Board-tile variant of the character thumbnail: it swaps the background to the grade's "_depth"
 * sprite and turns on favorite, down, staying and Hpn-card overlays on request. Nothing here turns
 * an overlay off except OnDisable, which clears all four so a thumb enabled again starts with no
 * leftover effects.
 */
using UnityEngine;

public class UICharThumbForBoardTile : CharacterThumbnail
{
	[SerializeField]
	private GameObject _favoriteEffect;

	[SerializeField]
	private GameObject _downEffect;

	[SerializeField]
	private GameObject _stayingEffect;

	[SerializeField]
	private GameObject _hpnCard;

	private Vector3 revisingPosition = new Vector3(0f, 0f, 0f);

	private bool _isFavorite = false;

	private bool _isUniqueHpn;

	private bool _isNormalHpn;

	private bool _isSweetDreamed;

	public override void SetCharacterThumbnail(CharacterInStage character)
	{
		base.SetCharacterThumbnail(character);
		characterThumbBg.spriteName = "ui_unitThumb_bg_" + character.Grade.ToString().ToLower() + "_depth";
	}

	public void SetHpnIcon()
	{
		_hpnCard.SetActive(value: true);
		Debug.Log("해프닝 발생 !");
	}

	public void PlayFavoriteEffect()
	{
		_favoriteEffect.SetActive(value: true);
	}

	public void PlayDownEffect()
	{
		_downEffect.SetActive(value: true);
	}

	public void PlayStayingEffect()
	{
		_stayingEffect.SetActive(value: true);
	}

	private void OnDisable()
	{
		_favoriteEffect.SetActive(value: false);
		_downEffect.SetActive(value: false);
		_hpnCard.SetActive(value: false);
		_stayingEffect.SetActive(value: false);
	}
}
