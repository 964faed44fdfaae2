/*
 * Prologue view for theme 11, registering itself as the static instance and hiding the skip button
 * on Awake.
 */
using UnityEngine;

public class Theme11PrologueView : PrologueViewBase
{
	private static Theme11PrologueView _instance;
	public static Theme11PrologueView Instance { get { return _instance; } }

	public override ViewType ViewType { get { return global::ViewType.Theme11PrologueView; } }

	void Awake()
	{
		_instance = this;

		_buttonSkip.gameObject.SetActive(false);
	}
}
