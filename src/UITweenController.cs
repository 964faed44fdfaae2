/*
 * Plays a skill-mode enter or quit animation by activating one of two target objects, then a
 * coroutine calls a callback once that object is inactive again. Index 1 is the enter object and
 * index 0 the quit object, so targetObjects needs at least two entries; Awake hides them all.
 */
using System.Collections;
using UnityEngine;

public class UITweenController : MonoBehaviour
{
    public GameObject[] targetObjects;

    private bool _InEnterSkillMode = false;
    private bool _InQuitSkillMode = false;
    /// <summary>
    /// Shared by both modes: a second call before the first finishes replaces the pending callback,
    /// and DoCallback clears it after invoking it.
    /// </summary>
    private System.Action _callback;

    private void Awake()
    {
        foreach (var target in targetObjects)
            target.SetActive(false);
    }

    public void EnterSkillMode(System.Action callback = null)
    {
        _callback = callback;
        targetObjects[1].SetActive(true);
        _InEnterSkillMode = true;
        StartCoroutine(CheckShowing());
    }

    public void QuitSkillMode(System.Action callback = null)
    {
        _callback = callback;
        targetObjects[0].SetActive(true);
        _InQuitSkillMode = true;
        StartCoroutine(CheckShowing());
    }

    private void DoCallback()
    {
        _callback?.Invoke();
        _callback = null;
    }

    IEnumerator CheckShowing()
    {
        if (_InEnterSkillMode)
        {
            // Polls every 0.02 s until something deactivates the object; the callback runs only
            // after that.
            while (targetObjects[1].activeSelf)
            {
                yield return new WaitForSeconds(0.02f);
            }
            _InEnterSkillMode = false;
            DoCallback();
        }
        else if (_InQuitSkillMode)
        {
            while (targetObjects[0].activeSelf)
            {
                yield return new WaitForSeconds(0.02f);
            }
            _InQuitSkillMode = false;
            DoCallback();
        }
    }
}
