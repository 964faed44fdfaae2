/*
 * Prologue view for theme 08, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme08PrologueView : PrologueViewBase
{
	private static Theme08PrologueView _instance;
	public static Theme08PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme08PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
