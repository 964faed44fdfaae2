/*
 * Pairs a list item's button with an info object that carries the item's skill using type.
 */
using UnityEngine;


public class UISkillCardListItem : MonoBehaviour {
	private UISkillCardListItemInfo _skillCardInfo;

	public UISkillCardListItemInfo SkillCardInfo {
		get {
			return _skillCardInfo;
		}
		set {
			_skillCardInfo = value;
		}
	}

	public UnityEngine.UI.Button skillCardButton;

	public void Refresh() {
		
	}
}

public class UISkillCardListItemInfo {
	public SkillUsingType skillType;
}
