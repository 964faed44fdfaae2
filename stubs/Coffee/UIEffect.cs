// Stand-in for UIEffects (its Coffee.UIEffects namespace, and UIEffect in the global namespace where the battle window names it): ShakeUI shakes the object's local position over frames, then puts it back.
using System.Collections;
using UnityEngine;

namespace Coffee.UIEffects
{
    // The game names this namespace but calls nothing in it.
    internal static class UIEffectsNamespace { }
}

public class UIEffect : MonoBehaviour
{
    public void ShakeUI(float strength, float duration) => StartCoroutine(Shake(strength, duration));

    IEnumerator Shake(float strength, float duration)
    {
        Vector3 origin = transform.localPosition;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            transform.localPosition = origin + (Vector3)(Random.insideUnitCircle * strength * (1f - t / duration));
            yield return null;
        }
        transform.localPosition = origin;
    }
}
