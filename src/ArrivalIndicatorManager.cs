/*
 * Keeps a pool of arrival indicators for stage characters. A lazily created singleton owns the
 * pool; Spawn hands out an inactive pooled indicator, or loads and instantiates a new one when
 * none is free, then binds it to the character and tints it by grade. Find looks up the indicator
 * bound to a character, and HideAllIndicator hides every pooled one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrivalIndicatorManager : MonoBehaviour
{
	private static ArrivalIndicatorManager _instance;

	public static ArrivalIndicatorManager Instance
	{
		get
		{
			// The manager is created on first access as a new GameObject, so callers never need to
			// place it in a scene.
			if (_instance == null)
			{
				GameObject go = new GameObject("~ArrivalIndicatorManager");
				_instance = go.AddComponent<ArrivalIndicatorManager>();
			}
			return _instance;
		}
	}

	private List<ArrivalIndicator> _indicators = new List<ArrivalIndicator>();

	public ArrivalIndicator Spawn(CharacterInStage target)
	{
		ArrivalIndicator arrivalIndicator = null;
		// The first indicator whose isActive is false is reused, in list order; the pool only
		// grows when none is free.
		foreach (ArrivalIndicator indicator in _indicators)
		{
			if (!indicator.isActive)
			{
				arrivalIndicator = indicator;
				break;
			}
		}
		if (arrivalIndicator == null)
		{
			GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/InGame/Character/ArrivalIndicator");
			GameObject indicatorObj = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
			arrivalIndicator = indicatorObj.GetComponent<ArrivalIndicator>();
			_indicators.Add(arrivalIndicator);
		}
		arrivalIndicator.Attach(target);
		// The grade color is fetched with the flag false; the battle and character HUDs pass true
		// for their own tint.
		Color unitGradeColor = DICommonResourceNames.GetUnitGradeColor(target.Grade, false);
		arrivalIndicator.SetPointColor(unitGradeColor);
		arrivalIndicator.SetPointFocused(isFocus: false);
		return arrivalIndicator;
	}

	public void HideAllIndicator()
	{
		foreach (ArrivalIndicator indicator in _indicators)
		{
			indicator.Hide();
		}
	}

	public void DeSpawn(ArrivalIndicator inst)
	{
	}

	public ArrivalIndicator Find(CharacterInStage target)
	{
		// Returns the first match in pool order, or null when no pooled indicator has this
		// character as its target.
		foreach (ArrivalIndicator indicator in _indicators)
		{
			if (indicator.Target == target)
			{
				return indicator;
			}
		}
		return null;
	}
}
