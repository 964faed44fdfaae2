/*
 * Scrolls a label that is wider than its panel to the left as a repeating marquee. OnEnable works
 * out start and end x positions from the overflow, or moves the label to the local origin and
 * stops if it fits. Update then pauses for ScrollTerm seconds, moves the label at ScrollSpeed
 * units per second until it passes the end, pauses again and snaps it back to the start.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UILabelFlowPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel _refLabel;

    public float ScrollSpeed = 20;
    public float ScrollTerm = 1;
    public float WPadding = 4;

    private UIPanel mPanel;
    private Vector3 OriPos = Vector3.zero;
    private float fromPos;
    private float toPos;

    float fTime;
    float fDelayTime;
    bool IsActive = true;

    void Awake()
    {
        mPanel = GetComponent<UIPanel>();
    }

    private void OnDisable()
    {
        IsActive = false;
        fTime = 0;
    }
    // Update is called once per frame
    void Update()
    {
        if (IsActive == false)
            return;

        if (_refLabel.transform.localPosition.x < toPos)
        {
            // Once the label is past the end, fTime > 0 means scrolling has already run, so it
            // waits out another ScrollTerm before snapping back.
            if( fTime > 0 && fDelayTime <= ScrollTerm)
            {
                fDelayTime += Time.deltaTime;
                return;
            }
            fTime = 0;
            fDelayTime = 0;
            Vector3 pos = _refLabel.transform.localPosition;
            pos.x = fromPos;
            _refLabel.transform.localPosition = pos;
        }
        else
        {
            if( fTime > ScrollTerm)
            {
                Vector3 pos = _refLabel.transform.localPosition;
                pos.x -= ScrollSpeed * Time.deltaTime;
                _refLabel.transform.localPosition = pos;
            }
            fTime += Time.deltaTime;
        }
    }
    private void OnEnable()
    {
        if(_refLabel.width > mPanel.width)
        {
            IsActive = true;
            // For example, with a label of 300, a panel of 200 and padding of 4, fromPos is 54 and
            // toPos is -54.
            fromPos = (_refLabel.width - mPanel.width) * 0.5f + WPadding;
            toPos = -(_refLabel.width - mPanel.width) * 0.5f - WPadding;
        }
        else
        {
            ResetPosition();
        }
    }

    private void ResetPosition()
    {
        _refLabel.transform.localPosition = OriPos;

        IsActive = false;
    }
}
