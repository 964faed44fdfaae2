/*
 * Makes this filled sprite chase another one: when the followed bar's fill differs, it tweens to
 * the new amount over _duration. _isChanging blocks new tweens until the current one finishes, so
 * a value that moves mid-tween is picked up on the next Update after completion.
 */
using UnityEngine;

public class FollowGaugeBar : MonoBehaviour
{

    [SerializeField]
    private UISprite _followGaugeBar;

    [SerializeField]
    private UISprite _thisGaugeBar;

    [SerializeField]
    private float _duration = 0.4f;

    private bool _isChanging = false;

  

    private TweenFill _twF;

    private void Update()
    {
        if (_followGaugeBar.type != UIBasicSprite.Type.Filled)
            return;

        if (_followGaugeBar.fillAmount == _thisGaugeBar.fillAmount)
            return;

        if (!_isChanging)
        {
            OnChanged();
        }
    }

    private void OnChanged()
    {
        _isChanging = true;
       
       _twF = TweenFill.Begin(_thisGaugeBar.gameObject, _duration, _followGaugeBar.fillAmount);
       _twF.SetOnFinished(() => 
       {
           _isChanging=false;
       });

    }
}
