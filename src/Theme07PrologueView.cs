/*
 * Prologue view for theme 07, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme07PrologueView : PrologueViewBase
{
	private static Theme07PrologueView _instance;
	public static Theme07PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme07PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
