/*
 * Shows one capacity dot: state -1 hides it, 0 shows the vacant colour and 1 the full colour. Any
 * other value changes nothing. _isFull makes the pop animation play only on the change into the
 * full state.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UICampStatCapacityDot : MonoBehaviour
{
    [SerializeField] private Color _vacantColor;
    [SerializeField] private Color _fullColor;
    [SerializeField] private GameObject _fullObj;
    private UISprite _imgDot;
    private bool _isFull;

    private void Awake()
    {
        this._imgDot = base.GetComponent<UISprite>();
    }

    public void SetState(int nState)
    {
        switch (nState)
        {
            case -1:
                {
                    gameObject.SetActive(false);
                    break;
                }

            case 0:
                {
                    gameObject.SetActive(true);
                    if(_fullObj != null)
                        _fullObj.SetActive(false);
                    this._imgDot.color = this._vacantColor;
                    this._isFull = false;
                    break;
                }
            case 1:
                {
                    gameObject.SetActive(true);
                    // Calling SetState(1) again while already full keeps the full look without
                    // replaying the pop.
                    if (!_isFull)
                    {
                        if (_fullObj != null)
                            _fullObj.SetActive(true);
                        this._imgDot.color = this._fullColor;
                        this.TweenScaleThis();
                    }
                    this._isFull = true;
                    break;
                }
        }
    }

    private void TweenScaleThis()
    {
        // Jumps to 1.75 times size and tweens back to normal size over 0.2 s.
        this.transform.localScale = Vector3.one * 1.75f;
        TweenScale.Begin(gameObject, 0.2f, Vector3.one);
    }
}
