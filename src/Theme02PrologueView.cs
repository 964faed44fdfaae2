/*
 * Prologue view for theme 02, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme02PrologueView : PrologueViewBase
{
	private static Theme02PrologueView _instance;
	public static Theme02PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme02PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
