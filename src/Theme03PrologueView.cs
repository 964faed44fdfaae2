/*
 * Prologue view for theme 03, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme03PrologueView : PrologueViewBase
{
	private static Theme03PrologueView _instance;
	public static Theme03PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme03PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
