/*
 * Prologue view for theme 06, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme06PrologueView : PrologueViewBase
{
	private static Theme06PrologueView _instance;
	public static Theme06PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme06PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
