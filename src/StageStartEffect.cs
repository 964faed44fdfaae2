using System;
using UnityEngine;

/// <summary>
/// The "stage start" banner: week number, title and the commenter's opening line. It shows for
/// its length, then calls back and goes back to the pool.
/// </summary>
public class StageStartEffect : BannerEffect
{
    [SerializeField] private UILabel _labelStageNum;
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UILabel _labelComment;
    [SerializeField] private UISprite _imgCommenter;

    StageStartEffect() { _playTime = 2.5f; }

    public void Play(int stageNum, string title, int commenter, string comment, Action callback)
    {
        _labelStageNum.text = stageNum.ToString();
        _labelTitle.text = title;
        _labelComment.text = comment;

        // An empty comment hides the commenter and the line.
        bool hasComment = !string.IsNullOrEmpty(comment);
        _labelComment.gameObject.SetActive(hasComment);
        _imgCommenter.gameObject.SetActive(hasComment);
        _imgCommenter.spriteName = DICommonResourceNames.GetSpriteName_CommenterIcon(commenter);

        Show(callback);
    }
}
