/*
 * Prologue view for theme 10, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme10PrologueView : PrologueViewBase
{
	private static Theme10PrologueView _instance;
	public static Theme10PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme10PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
