using System;
using UnityEngine;

/// <summary>
/// The text that pops over a character's HUD when a skill takes effect on it. Playing again while
/// it shows replaces the text and restarts it; at the end it calls back and goes back to the pool.
/// </summary>
public class GetSkillEffect : BannerEffect
{
    [SerializeField] private UILabel _labelText;

    GetSkillEffect() { _playTime = 1.2f; }

    public void Play(string text, Action callback)
    {
        _labelText.text = text;

        Show(callback);
    }
}
