/*
 * Spawns a pulsing pointer effect over a UI position and removes it after a set number of arrow
 * cycles. Show loads the prefab through UILoader, parents it to the popup layer, records it in a
 * static list and calls SetContents. SetContents places the effect, aims the arrow and sets up its
 * tween, then starts a delayed fade whose finish callback despawns the effect through Hide.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonTutorialEffect : MonoBehaviour
{
    /// <summary>
    /// Number of arrow tween durations the effect stays fully visible before fading; with a 0.5 s
    /// arrow tween and a count of 3, the fade starts after 1.5 s.
    /// </summary>
    [SerializeField] private int _effectCount = 3;
    /// <summary>
    /// Distance of the arrow's start point from the effect centre; the arrow moves 12 units inward
    /// from it, e.g. from 72 to 60.
    /// </summary>
    [SerializeField] private int _effectPosRadius = 72;
    [SerializeField] private TweenPosition _arrowTwPos;

    private static List<CommonTutorialEffect> _effects = new List<CommonTutorialEffect>();

    public static void Show(Vector3 refPos, TutorialPointerType pointerType = TutorialPointerType.BOTTOM, float scale = 1.0f)
    {
        Transform trInstanced = UILoader.SpawnByPath("Prefabs/UI/Common/CommonTutorialEffect");
        if(trInstanced == null)
        {
            return;
        }

        trInstanced.transform.SetParent(PopupLayer.Instance.transform);
        trInstanced.transform.localScale = Vector3.one;

        var effect = trInstanced.GetComponent<CommonTutorialEffect>();
        _effects.Add(effect);
        effect.SetContents(refPos, pointerType, scale);
    }

    private void SetContents(Vector3 refPos, TutorialPointerType pointerType = TutorialPointerType.BOTTOM, float scale = 1.0f)
    {
        // A zero position only logs a message; the effect is still shown.
        if (refPos == Vector3.zero)
        {
            Debug.Log("엉뚱한 좌표인지 확인하세요.");
        }

        this.gameObject.SetActive(true);
        this.transform.localScale = Vector3.one;

        // Restores full alpha in case this instance was faded to 0 by an earlier run of the alpha
        // tween.
        UIPanel target = this.gameObject.GetComponent<UIPanel>();
        if(target != null)
        {
            target.alpha = 1;
        }

        // Converted while the scale is still one, so the scale argument applied on the next line
        // does not change the computed position.
        this.transform.localPosition = CalculatePosition(refPos);
        this.transform.localScale = Vector3.one * scale;
        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        switch (pointerType)
        {
            case TutorialPointerType.LEFT:
                from = new Vector3(-_effectPosRadius, 0, 0);
                to = new Vector3(-(_effectPosRadius - 12), 0, 0);
                break;
            case TutorialPointerType.RIGHT:
                from = new Vector3(_effectPosRadius, 0, 0);
                to = new Vector3(_effectPosRadius - 12, 0, 0);
                break;
            case TutorialPointerType.BOTTOM:
                from = new Vector3(0, -_effectPosRadius, 0);
                to = new Vector3(0, -(_effectPosRadius - 12), 0);
                break;
            case TutorialPointerType.TOP:
                from = new Vector3(0, _effectPosRadius, 0);
                to = new Vector3(0, _effectPosRadius - 12, 0);
                break;
        }

        _arrowTwPos.from = from;
        _arrowTwPos.to = to;
        // Rotates 90 degrees per enum step, so the arrow's facing follows each
        // TutorialPointerType's numeric value.
        _arrowTwPos.transform.localRotation = Quaternion.Euler(0, 0, 90 * (int)pointerType);

        // Fades alpha to 0 over 0.15 s after a delay of the arrow duration times _effectCount,
        // then despawns the effect.
        TweenAlpha.Begin(this.gameObject, 0.15f, 0f, _arrowTwPos.duration * _effectCount).
            SetOnFinished(()=> Hide());
    }

    private void Hide()
    {
        UILoader.Despawn(this.transform);
    }

    private Vector3 CalculatePosition(Vector3 refPos)
    {
        return this.transform.InverseTransformVector(refPos);
    }
}
