using System;

/// <summary>
/// The banner shown as the battle phase starts. It plays for its length, then calls back and goes
/// back to the pool.
/// </summary>
public class BattleStartEffect : BannerEffect
{
    BattleStartEffect() { _playTime = 1.5f; }

    public void Play(Action callback)
    {
        Show(callback);
    }
}
