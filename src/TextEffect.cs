/*
 * Static helpers for NGUI labels: a coroutine that counts a label's integer value toward a target
 * while it pops in scale, alpha dimming for zero values, signed rounding, and a scale pop that
 * returns to normal size.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public static class TextEffect
{
    static float scaleTo = 1.5f;

    public static IEnumerator StartChangeValue(UILabel uiLabel, float duration, float targetNumber, bool addPlusSign = false, Action<bool> callback = null, float targetScale = 1.5f)
    {
        float currentTime = 0;
        
        // The label must hold an integer. Otherwise the method logs and exits without changing
        // anything, as it also does when the value already equals the target.
        if (Int32.TryParse(uiLabel.text, out int lastValue) == false)
        {
            Debug.Log("Input string was not in a correct format.");
            yield break;
        }

        if (lastValue == targetNumber)
            yield break;

        // The label grows to targetScale over 0.1 seconds. After the count it tweens back from its
        // current scale to one.
        var baseScale = TweenScale.Begin(uiLabel.gameObject, 0.1f, Vector3.one * targetScale);
        float curValue = lastValue;
        
        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            // Mathf.Lerp clamps the fraction, so the last frame always shows the target. For
            // example, counting 10 to 20 over 1 second shows round(12.5) = 12 at 0.25 seconds.
            curValue = Mathf.Lerp(lastValue, targetNumber, currentTime / duration);
            uiLabel.text = addPlusSign ? AddPlusSign(curValue) : Math.Round(curValue).ToString();
            yield return null;
        }
        
        // The callback runs only when the count completes. The early exits never call it.
        callback?.Invoke(true);
        baseScale.from = uiLabel.transform.localScale;
        baseScale.to = Vector3.one;
        baseScale.ResetToBeginning();
        baseScale.PlayForward();
    }

    public static void SetAlphaByValue(UILabel uiLabel, float targetNumber, bool addPlusSign = true, float minAlpha = 0.5f, float maxAlpha = 1f)
    {
        uiLabel.text = addPlusSign ? AddPlusSign(targetNumber) : targetNumber.ToString();
        // Zero is shown at minAlpha and any other value at maxAlpha.
        if (targetNumber == 0)
        {
            uiLabel.alpha = minAlpha;
            return;
        }
        uiLabel.alpha = maxAlpha;
    }

    public static string AddPlusSign(float number)
    {
        string result = "";
        // Examples: 3.6 gives "+4", -2.4 gives "-2", 0 gives "0", and 0.4 gives "+0".
        if (number <= 0)
        {
            result = Math.Round(number).ToString();
        }
        else
        {
            result = "+" + Math.Round(number).ToString();
        }
        return result;
    }

    public static void PlayScaleAnim(UILabel uiLabel)
    {
        // The label pops to the static 1.5 scale, and the finish callback reverses it from its
        // current scale back to one.
        var baseScale = TweenScale.Begin(uiLabel.gameObject, 0.1f, Vector3.one * scaleTo);
        baseScale.SetOnFinished(() =>
        {
            baseScale.from = uiLabel.transform.localScale;
            baseScale.to = Vector3.one;
            baseScale.ResetToBeginning();
            baseScale.PlayForward();
        });
    }
}
