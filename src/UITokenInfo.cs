/*
 * Shows a pop-up of token counts with a short change effect. In story mode it shows the sea,
 * mountain and inn counts; in free mode it shows a single count. Each show call activates the
 * object, fills the labels from InnManagerOnStage and sizes the background to the repositioned
 * table. If a TweenPosition is present, the object hides itself when that tween finishes.
 * PlayVarEffect shows the signed change next to one token and scales its icon up and back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITokenInfo : MonoBehaviour
{
    [SerializeField] private UISprite[] _imgTokens;
    [SerializeField] private UILabel[] _labelTokenNums;
    [SerializeField] private UILabel[] _labelTokenVars;
    [SerializeField] private UITable _tableToken;
    [SerializeField] private UISprite _bgTable;

    void Awake()
    {
        // Starts hidden; each show call activates it.
        gameObject.SetActive(false);
    }

    // (camp) 0: sea, 1: mountain, 2: inn
    public void ShowTokenInfos(int value, CampType tokenCamp)
    {
        if (StageView.Instance.IsFreeMode)
        {
            Debug.LogWarning("Only Available StoryMode");
            return;
        }

        var tokensArr = new int[] { InnManagerOnStage.Instance.CurTokenSea, InnManagerOnStage.Instance.CurTokenMou, InnManagerOnStage.Instance.CurTokenAll };
        // Index into the three counts: 0 for seaside, 1 for mountain, and 2 for any other camp.
        var answer = 2;

        if (tokenCamp == CampType.MOUNTAIN)
        {
            answer = 1;
        }
        else if (tokenCamp == CampType.SEASIDE)
        {
            answer = 0;
        }

        gameObject.SetActive(true);
        // Label 3 holds the free-mode count, so it is hidden in story mode.
        _labelTokenNums[3].gameObject.SetActive(false);

        for (int i = 0; i < tokensArr.Length; i++)
        {
            // In theme 1 the third count is hidden and gets no change effect, even when it is the
            // target.
            if (RecordDataManager.Instance.CurThemeNum == 1 && i == 2)
            {
                _labelTokenNums[i].gameObject.SetActive(false);
            }
            else
            {
                _labelTokenNums[i].gameObject.SetActive(true);
                _labelTokenNums[i].text = tokensArr[i].ToString();

                if (i == answer)
                {
                    PlayVarEffect(value, _labelTokenVars[i], _imgTokens[i].gameObject);
                }
            }
        }

        _tableToken.Reposition();
        // The background is 180 wider than the table.
        _bgTable.width = (int)_tableToken.tableWidth + 180;

        var tim = GetComponent<TweenPosition>();
        if (tim != null)
        {
            tim.SetOnFinished(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    public void ShowTokenInfos_FM(int value)
    {
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.LogWarning("Only Available FreeMode");
            return;
        }

        var curToken = InnManagerOnStage.Instance.FM_curToken;

        gameObject.SetActive(true);

        // Free mode shows only slot 3 and plays the effect there.
        _labelTokenNums[0].gameObject.SetActive(false);
        _labelTokenNums[1].gameObject.SetActive(false);
        _labelTokenNums[2].gameObject.SetActive(false);
        _labelTokenNums[3].gameObject.SetActive(true);
        _labelTokenNums[3].text = curToken.ToString();


        {
            PlayVarEffect(value, _labelTokenVars[3], _imgTokens[3].gameObject);
        }


        _tableToken.Reposition();
        _bgTable.width = (int)_tableToken.tableWidth + 180;

        var tim = GetComponent<TweenPosition>();
        if (tim != null)
        {
            tim.SetOnFinished(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Does nothing for a zero change. If a change label is still showing, its text is parsed back
    /// into a number and added in, so quick changes stack: +2 still shown followed by +3 gives +5.
    /// </summary>
    private void PlayVarEffect(int varIncrease, UILabel targetLabel, GameObject targetObj)
    {
        if (varIncrease != 0)
        {
            if (targetLabel.gameObject.activeSelf)
            {
                varIncrease += Convert.ToInt32(targetLabel.text);
                targetLabel.gameObject.SetActive(false);
            }
            targetLabel.text = TextEffect.AddPlusSign(varIncrease);
            targetLabel.gameObject.SetActive(true);
            // If the label has a TweenAlpha, the label hides itself when that tween finishes.
            var ta = targetLabel.GetComponent<TweenAlpha>();
            if (ta != null)
            {
                ta.SetOnFinished(() =>
                {
                    targetLabel.gameObject.SetActive(false);
                });
            }

            PlayScaleAnim(targetObj);
        }
    }

    /// <summary>
    /// Scales the object to 1.3 over 0.15 seconds, then reuses the same tween to scale it from its
    /// current scale back to one.
    /// </summary>
    private void PlayScaleAnim(GameObject obj)
    {
        var scale = 1.3f;
        var twS = TweenScale.Begin(obj, 0.15f, Vector3.one * scale);
        twS.SetOnFinished(() =>
        {
            twS.from = obj.transform.localScale;
            twS.to = Vector3.one;
            twS.ResetToBeginning();
            twS.PlayForward();
        });
    }
}
