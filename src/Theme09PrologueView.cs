/*
 * Prologue view for theme 09, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme09PrologueView : PrologueViewBase
{
	private static Theme09PrologueView _instance;
	public static Theme09PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme09PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
