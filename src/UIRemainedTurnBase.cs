/*
 * Shows a remaining-turn count, hides itself for negative values, and restarts the refresh tween
 * on each shown update.
 */
using UnityEngine;

public class UIRemainedTurnBase : MonoBehaviour
{
    [SerializeField] private UILabel _textTurn;
    [SerializeField] private UITweener _refreshTween;

    public void SetTurn(int turn)
    {
        // Zero is still displayed; only values below zero hide the counter.
        if (turn < 0)
        {
            SetActive(false);
            return;
        }

        SetActive(true);
        _textTurn.text = turn.ToString();
        _refreshTween.ResetToBeginning();
        _refreshTween.PlayForward();
    }

    public void SetActive(bool isShow)
    {
        this.gameObject.SetActive(isShow);
    }
}
