using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// One hub (cut) of a prologue or epilogue. Activated, it plays its feedbacks for its length and
/// then hands over to the next hub; the last hub tells its view that the animation is over.
/// </summary>
public class PrologueList : MonoBehaviour
{
    [SerializeField] private PrologueList _next;
    [SerializeField] private float _duration = 3f;
    // A hub that stays on screen under the next one (for example a background) keeps itself
    // active.
    [SerializeField] private bool _hideOnNext = true;

    public void SetActiveTrue()
    {
        gameObject.SetActive(true);

        MMF_Player player = GetComponent<MMF_Player>();
        if (player != null)
            player.PlayFeedbacks();

        StartCoroutine(PlayRoutine());
    }

    /// <summary>
    /// Hiding the view stops this with the view, so a skipped prologue never reaches its end here.
    /// </summary>
    private IEnumerator PlayRoutine()
    {
        yield return new WaitForSeconds(_duration);

        if (_next != null)
        {
            _next.SetActiveTrue();
            if (_hideOnNext)
                gameObject.SetActive(false);
            yield break;
        }

        PrologueViewBase prologueView = GetComponentInParent<PrologueViewBase>();
        if (prologueView != null)
        {
            prologueView.EndPrologue();
            yield break;
        }

        EpilogueView epilogueView = GetComponentInParent<EpilogueView>();
        if (epilogueView != null)
            epilogueView.OnFinishAnimation();
    }
}
