/*
 * Prologue view for theme 04, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme04PrologueView : PrologueViewBase
{
	private static Theme04PrologueView _instance;
	public static Theme04PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme04PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
