/*
 * Prologue view for theme 01, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme01PrologueView : PrologueViewBase
{
	private static Theme01PrologueView _instance;
	public static Theme01PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme01PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
