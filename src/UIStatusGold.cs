/*
 * Displays gold. Set writes the amount directly or animates the label toward it. PlayGoldEffect
 * restarts the effect object and shows a floating "+N" that adds up while still visible.
 */
using UnityEngine;

public class UIStatusGold : MonoBehaviour
{
    [SerializeField]
    private UILabel _goldText;

    [SerializeField]
    private UILabel _varGoldText;

    [SerializeField]
    private GameObject _GoldUIEffect;

    public void Set(int gold, bool isDirectly = true)
    {
        if (isDirectly == true)
        {
            _goldText.text = gold.ToString();
        }
        else
        {
            StartCoroutine(TextEffect.StartChangeValue(_goldText, 0.2f, gold, false, null, 1.2f));                        
        }
    }

    public void PlayGoldEffect(int varIncrease)
    {
        // Switching off then on restarts the effect if it is already showing.
        if (_GoldUIEffect.activeSelf == true)
        {
            _GoldUIEffect.SetActive(false);
        }

        _GoldUIEffect.SetActive(true);

        // A still-visible amount is added in: +10 showing plus a new 5 shows +15.
        if (_varGoldText.gameObject.activeSelf)
        {
            varIncrease += System.Convert.ToInt32(_varGoldText.text);
            _varGoldText.gameObject.SetActive(false);
        }

        _varGoldText.text = TextEffect.AddPlusSign(varIncrease);
        _varGoldText.gameObject.SetActive(true);
        TweenAlpha temTween = _varGoldText.GetComponent<TweenAlpha>();
        if (temTween != null)
        {
            temTween.SetOnFinished(() =>
            {
                _varGoldText.gameObject.SetActive(false);
            });
        }
    }    
}
