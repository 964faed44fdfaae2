using System;
using UnityEngine;

/// <summary>
/// The "+fame" pop over a camp's fame icon. Playing again while it shows restarts it with the new
/// value; at the end it calls back and goes back to the pool.
/// </summary>
public class GetFameEffect : BannerEffect
{
    [SerializeField] private UILabel _labelValue;

    public void Play(int varIncrease, Action callback)
    {
        _labelValue.text = TextEffect.AddPlusSign(varIncrease);

        Show(callback);
    }
}
