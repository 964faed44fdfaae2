/*
 * Prologue view for theme 12, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme12PrologueView : PrologueViewBase
{
	private static Theme12PrologueView _instance;
	public static Theme12PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme12PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
