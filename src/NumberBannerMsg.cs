using System;
using UnityEngine;

/// <summary>
/// A banner with a number (day, turn, stage) that shows for its length, then calls back and goes
/// back to the pool.
/// </summary>
public abstract class NumberBannerMsg : BannerEffect
{
    [SerializeField] private UILabel _labelNumber;

    public void Play(int number, Action callback)
    {
        _labelNumber.text = number.ToString();

        Show(callback);
    }
}
