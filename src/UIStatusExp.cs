/*
 * Shows one ability's experience: the gauge, level label, tooltip, icon and a floating "+N" label.
 * SetExpValue maps the exp fraction into a 0.05–0.75 fill and detects level-ups against _prevLV.
 * It passes the gain since its previous call to PlayExpEffect. In the lobby, the floating label
 * and level-up effect are skipped. PlayTweenPosition slides the panel in to x 0 or out to x -200.
 */
using UnityEngine;

public class UIStatusExp : MonoBehaviour
{
    [SerializeField]
    private UISprite expIcon;
    [SerializeField]
    private UISprite gaugeExp;
    [SerializeField]
    private UISprite gaugeExpGained;
    [SerializeField]
    private UILabel lab_expLvl;
    [SerializeField]
    private UILabel lab_expVariable;
    [SerializeField]
    private GameObject vfx_levelUp;
    [SerializeField]
    private bool isInLobby;

    private int _prevValue;
    /// <summary>
    /// -1 marks that no value has been set yet, so the first call never counts as a level-up.
    /// </summary>
    private int _prevLV = -1;

    private float gaugeMax = 0.75f;
    private float gaugeMin = 0.05f;

    public void SetExpValue(int expValue, int maxValue, int expLV, string expName, string expIconName)
    {
        // For example, 30 of 100 gives 0.3 × 0.7 + 0.05 = 0.26.
        gaugeExp.fillAmount = (((float)expValue / maxValue) * (gaugeMax - gaugeMin)) + gaugeMin;
        lab_expLvl.text = $"{expLV}";
        expIcon.GetComponent<UIShowToolip>().tooltipDesc = $"{expName}\nLv.{expLV} ({expValue}/{maxValue})";
        expIcon.spriteName = expIconName;

        // On a level-up, _prevValue drops by the table entry so the gain spans the boundary. If
        // AbilExpTable[expLV - 2] is 100, a _prevValue of 90 becomes -10, and a new expValue of 20
        // reports +30.
        if (_prevLV != -1 && expLV > _prevLV)
        {
            // Lv up
            _prevValue -= DIConstants.AbilExpTable[expLV - 2];

            if (!isInLobby)
            {
                vfx_levelUp.SetActive(true);
            }
        }

        PlayExpEffect(expValue - _prevValue);

        _prevValue = expValue;
        _prevLV = expLV;
    }

    private void PlayExpEffect(int varIncrease)
    {
        if (isInLobby)
            return;

        // Negative changes show nothing.
        if (varIncrease >= 0)
        {
            // A still-visible label adds its number in, so gains stack: +5 showing plus a new 3
            // shows +8.
            if (lab_expVariable.gameObject.activeSelf)
            {
                varIncrease += System.Convert.ToInt32(lab_expVariable.text);
                lab_expVariable.gameObject.SetActive(false);
            }

            lab_expVariable.text = TextEffect.AddPlusSign(varIncrease);
            lab_expVariable.gameObject.SetActive(true);
            TweenAlpha temTween = lab_expVariable.GetComponent<TweenAlpha>();
            if (temTween != null)
            {
                // The label hides when its alpha tween finishes.
                temTween.SetOnFinished(() =>
                {
                    lab_expVariable.gameObject.SetActive(false);
                });
            }
            PlayScaleAnim(expIcon.gameObject);
        }
    }

    public void PlayTweenPosition(bool isForward, bool isPingpong = false)
    {
        TweenPosition twPos = GetComponent<TweenPosition>();
        if (twPos != null)
        {
            // Forward slides from the current spot to x 0. With ping-pong, the finish handler then
            // slides back to x -200 after a 2.5 second delay.
            if (isForward)
            {
                twPos.from = gameObject.transform.localPosition;
                twPos.to = new Vector3(0f, gameObject.transform.localPosition.y, 0f);
                twPos.onFinished.Clear();
                if (isPingpong)
                {
                    twPos.SetOnFinished(() =>
                    {
                        twPos.from = gameObject.transform.localPosition;
                        twPos.to = new Vector3(-200, gameObject.transform.localPosition.y, 0f);
                        twPos.delay = 2.5f;
                        twPos.ResetToBeginning();
                        twPos.PlayForward();
                    });
                }
            }
            else
            {
                twPos.from = gameObject.transform.localPosition;
                twPos.to = new Vector3(-200, gameObject.transform.localPosition.y, 0f);
                twPos.onFinished.Clear();
            }
            // The first move always starts with no delay; only the ping-pong return sets 2.5.
            twPos.delay = 0f;
            twPos.ResetToBeginning();
            twPos.PlayForward();
        }
    }

    private void PlayScaleAnim(GameObject obj)
    {
        // The icon scales to 1.2 over 0.15 seconds, then the same tween plays back to scale 1.
        float scale = 1.2f;
        var temTweenScale = TweenScale.Begin(obj, 0.15f, Vector3.one * scale);
        temTweenScale.SetOnFinished(() =>
        {
            temTweenScale.from = obj.transform.localScale;
            temTweenScale.to = Vector3.one;
            temTweenScale.ResetToBeginning();
            temTweenScale.PlayForward();
        });
    }
}
