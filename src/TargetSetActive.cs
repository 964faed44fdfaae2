/*
 * When the object is enabled, sets tweenTarget to the setActive state after the delay. When it is
 * disabled, sets disableTarget to the opposite state. SetActive applies the state immediately,
 * with no delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetSetActive : MonoBehaviour
{
    public GameObject tweenTarget;
    public GameObject disableTarget;
    public bool setActive;
    public float delay;

    private void OnEnable()
    {
        // Unity stops this coroutine when the object is deactivated, so disabling it before the
        // delay ends cancels the change.
        StartCoroutine(SetActiveOnDelay(delay));
    }

    private void OnDisable()
    {
        if(disableTarget != null)
        {
            disableTarget.SetActive(!setActive);
        }
    }

    private IEnumerator SetActiveOnDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if(tweenTarget != null)
        {
            tweenTarget.SetActive(setActive);
        }
    }

    public void SetActive()
    {
        if (tweenTarget != null)
        {
            tweenTarget.SetActive(setActive);
        }
    }
}
