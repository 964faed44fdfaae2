/*
 * Prologue view for theme 05, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme05PrologueView : PrologueViewBase
{
	private static Theme05PrologueView _instance;
	public static Theme05PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme05PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
