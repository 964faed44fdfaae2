/*
 * Shows a one-shot effect and, once IsFinished marks it done, runs the registered callbacks and
 * hides the object on the next Update. IsFinished also sets the portal animation to its activated
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningStrikeEffect : MonoBehaviour
{
    public List<EventDelegate>              onFinished   = new List<EventDelegate>();
    private bool                            isPlaying;

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public  void        Play()
    {
        isPlaying = true;

        gameObject.SetActive(true);
        // Play clears the callback list, so SetOnFinished must be called after Play for a callback
        // to run.
        onFinished.Clear();
    }

    private void Update()
    {
        if (!isPlaying && onFinished != null)
        {
            EventDelegate.Execute(onFinished);
            gameObject.SetActive(false);
        }
    }

    private void IsFinished()
    {
        InnManagerOnStage.Instance.SetPortalAnimation((int)MysteriousPortalStat.MysteriousActivated);

        isPlaying = false;
    }
}
