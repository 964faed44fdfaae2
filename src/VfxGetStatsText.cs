/*
 * A floating text effect for stat gains. Either Play overload sets the label text, color, size,
 * and rotation tween, then runs an MMFeedbacks sequence. OnFinished hides the label and returns
 * the effect to UILoader's pool, and _bFinish makes that happen once per Play. OnDisable sends the
 * effect's own deactivation into the same finish path.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using MoreMountains.FeedbacksForThirdParty;
using MoreMountains.Feedbacks;

public class VfxGetStatsText : UIMecanimEffect
{
    [SerializeField]
    private TMP_Text _labelVariable;
    [SerializeField] private MMFeedbacks _feedbackVar;

    [SerializeField] private MMFeedbacks _feedbackText;

    [SerializeField] private UITweener _tweenRotate;
    private bool _bFinish = false;

    public void Play(string textVar)
    {
        _labelVariable.gameObject.SetActive(true);
        _labelVariable.text = textVar;
        // Plain text uses a fixed size of 36 and always rotates.
        _labelVariable.fontSizeMax = 36;
        _labelVariable.color = UIColor.White;
        _tweenRotate.enabled = true;
        _feedbackText.PlayFeedbacks();
        _bFinish = false;
    }

    public void Play(VisitorIncomeType statType, int intVar, CampType campType)
    {
        string symbolTag =  "";

        _labelVariable.gameObject.SetActive(true);
        float scaleVar = 1;
        // Rotation is off and reset by default; only GOLD turns it back on.
        _tweenRotate.enabled = false;
        _labelVariable.transform.localRotation = Quaternion.Euler(0, 0, 0);
        // Each type picks a color and size factor; FAME and DOUBT also prefix a camp symbol tag
        // that ReplaceToRichText turns into rich text.
        switch (statType)
        {
            case VisitorIncomeType.GOLD:
                _labelVariable.color = UIColor.Yellow;
                scaleVar = 1.1f;
                _tweenRotate.enabled = true;
                
                break;
            case VisitorIncomeType.TIP:
                _labelVariable.color = UIColor.Yellow;
                scaleVar = 0.85f;
                
                break;
            case VisitorIncomeType.FAME:
                _labelVariable.color = campType == CampType.MOUNTAIN ? UIColor.CampMountainLight : UIColor.CampSeasideLight;
                scaleVar = 0.85f;
                symbolTag = campType == CampType.MOUNTAIN ? "[FAME_M_O]" : "[FAME_S_O]";
                break;
            case VisitorIncomeType.DOUBT:
                _labelVariable.color = UIColor.LightBlue;
                scaleVar = 1f;
                symbolTag = campType == CampType.MOUNTAIN ? "[DOUBT_M]" : "[DOUBT_S]";
                
                break;
            default:
                _labelVariable.color = UIColor.White;
                scaleVar = 0.85f;
                break;
        }

        // Size grows with the amount: 10 GOLD gives (26 + 4) × 1.1 = 33, and 50 FAME gives (26 +
        // 20) × 0.85 = 39.1; negative amounts shrink it.
        _labelVariable.fontSizeMax = (26 + (intVar * 0.4f)) * scaleVar;
        _labelVariable.text = UITextReplacer.ReplaceToRichText(symbolTag + TextEffect.AddPlusSign(intVar), false);
        _feedbackVar.PlayFeedbacks();
        _bFinish = false;
    }

    public override void OnFinished()
    {
        // Guards against running twice, whether the finish comes from the animation or from
        // OnDisable.
        if(_bFinish) return;
        _bFinish = true;
        _labelVariable.gameObject.SetActive(false);
        base.OnFinished();
        
        UILoader.Despawn(transform);
    }

    private void OnDisable()
    {
        // Returns when the object is still self-active, so only this object's own deactivation
        // finishes the effect.
        if (gameObject.activeSelf)
            return;
        
        OnFinished();
    }
}
