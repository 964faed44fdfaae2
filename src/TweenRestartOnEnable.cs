/*
 * Each time the object is enabled, restarts from the beginning every UITweener on the target whose
 * group matches tweenGroup, activating the target first if needed. Play can also be called
 * directly to run the group forward or in reverse.
 */
using UnityEngine;

public class TweenRestartOnEnable : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup = 0;

    private UITweener[] mTweens;
    private bool mStarted = false;
    private int mActive = 0;
    private bool mActivated = false;

    void Start()
    {
        if(tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
    }

    private void OnEnable()
    {
        Play(true);
    }

    public void Play(bool forward = true)
    {
        mActive = 0;
        // Unity calls OnEnable before Start, so on the first enable tweenTarget may still be null.
        // This line falls back to the component's own object in that case.
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!NGUITools.GetActive(go))
        {
            NGUITools.SetActive(go, true);
        }
        mTweens = go.GetComponents<UITweener>();
        if (mTweens.Length != 0)
        {
            bool activated = false;
            for (int i = 0, imax = mTweens.Length; i < imax; ++i)
            {
                UITweener tw = mTweens[i];

                if (tw.tweenGroup == tweenGroup)
                {
                     if (!activated && !NGUITools.GetActive(go))
                     {
                         activated = true;
                         NGUITools.SetActive(go, true);
                     }
                     // mActive counts the tweens started in the matching group and is reset at the
                     // start of each Play.
                     ++mActive;
                     tw.ResetToBeginning();
                     tw.Play(forward);
                }
            }
        }
    }
}
