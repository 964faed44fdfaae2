/*
 * Shows, for one character, where it will arrive: a point sprite on the arrival tile, a line drawn
 * from the character, and an arrow. Attach binds the target and hooks the phase action event that
 * hides the indicator; each path recalculation redraws it through SetPointFocused(false) and then
 * SwitchIndicatorState. A character that is ready to enter gets a three-point line to the field
 * edge, a clickable point, and an arrival thumbnail from ArrivalCharThumbManager. Other characters
 * get a short two-point line with the collider off. Pointer enter and exit on the point switch the
 * focused look and the thumb scale, for entering characters only.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MoreMountains.FeedbacksForThirdParty;
using MoreMountains.Feedbacks;

public class ArrivalIndicator : MonoBehaviour
{
    [SerializeField]
    private CharacterInStage _target; // 타겟 캐릭터

    public Transform pointPosition;
    public SpriteRenderer pointSprite;
    public SpriteRenderer pointActive;
    public SpriteRenderer TargetArrow;
    
    public Sprite pointSpriteforEnter;
    public Sprite pointSpriteforNormal;
    
    public LineRenderer pointLine;
    public Texture2D defaultLineTexture2D;
    public Texture2D focusedLineTexture2D;
    
    /// <summary>
    /// Base sorting order; focused lines and arrows of higher grades stack above it.
    /// </summary>
    private readonly int defaultLineLayerOrder = 3;
    
    private readonly float defaultLineAlpha = 0.30f;
    private readonly float enteringLineAlpha = 0.92f;
    
    private readonly float defaultLineWidth = 0.32f;
    private readonly float focusingLineWidth = 0.45f;
    
    /// <summary>
    /// The mode drawn last; starting at true makes the first normal-mode draw count as a mode
    /// change.
    /// </summary>
    private bool _enterMode = true;

    public CharacterInStage Target => _target; // 타겟 캐릭터 프로퍼티

    public bool isActive => _target != null;

    private void Awake()
    {
        // Starts hidden; SwitchIndicatorState or Show makes it visible.
        gameObject.SetActive(false);   
        
        pointLine.startWidth = pointLine.endWidth = defaultLineWidth;
        
        pointActive.gameObject.SetActive(false);
        // The point sprite's EventTrigger receives entries for pointer enter and exit that forward
        // to the handlers below.
        EventTrigger trigger = pointSprite.gameObject.GetComponent<EventTrigger>();

        EventTrigger.Entry entry_enter = new EventTrigger.Entry();
        entry_enter.eventID = EventTriggerType.PointerEnter;
        entry_enter.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry_enter);

        EventTrigger.Entry entry_exit = new EventTrigger.Entry();
        entry_exit.eventID = EventTriggerType.PointerExit;
        entry_exit.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry_exit);
        
        // Redraws whenever all character paths are recalculated; OnDestroy removes this handler.
        CharacterManager.Instance.OnCalculateAllPathOfChars += UpdateIndicators;

    }

    /// <summary>
    /// 타겟 캐릭터에 표시기를 연결합니다.
    /// </summary>
    /// <param name="target">연결할 캐릭터</param>
    public void Attach(CharacterInStage target)
    {
        // The target is stored before the null check, so a null target leaves isActive false and
        // no phase subscription.
        _target = target;
        if (target == null)
        {
            Debug.LogError("Target is null");
            return;
        }
        transform.position = _target.transform.position; // 위치 업데이트
        // Draws the current mode right away from the target's ready state.
        SetPointFocused(false);
        // Paired with the removal in Detach.
        PhaseManager.Instance.OnExecuteAction += OnExecuteAction;

    }

    /// <summary>
    /// 타겟 캐릭터에서 표시기를 분리합니다.
    /// </summary>
    public void Detach()
    {
        _target = null;
        gameObject.SetActive(false);
        PhaseManager.Instance.OnExecuteAction -= OnExecuteAction;
    }

    private void OnExecuteAction(PhaseType type)
    {
        // Any executed action hides this indicator, and Hide also clears every arrival thumb.
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Removes all thumbs in the manager, not only this target's.
        ArrivalCharThumbManager.Instance.RemoveAllThumbs();
    }
    
    #region Action info text

    private void UpdateIndicators()
    {
        // Skipped while detached, because the redraw reads _target.
        if (isActive)
        {
            SetPointFocused(false);
        }
    }

    #endregion

    public void SetPointFocused(bool isFocus)
    {
        if (isFocus)
        {
            // Focused look: full alpha, a 1.5x arrow, the focused line texture, a line running
            // from 0.92 alpha to opaque, the highlight shown, and sorting order 6 (3 + 3) above
            // unfocused indicators.
            SetPointAlpha(1.0f);
            TargetArrow.transform.localScale = Vector3.one * 1.5f;
            pointLine.startWidth = pointLine.endWidth = defaultLineWidth;
            
            pointLine.material.SetTexture("_Texture2D",  focusedLineTexture2D);
            
            Color lineColor = pointSprite.color;
            lineColor.a = enteringLineAlpha;
            pointLine.startColor = lineColor;
            lineColor.a = 1.0f;
            pointLine.endColor = lineColor;
            
            pointActive.gameObject.SetActive(true);
            pointLine.sortingOrder = TargetArrow.sortingOrder = defaultLineLayerOrder + 3;
        }
        else
        {
            // Unfocused: half alpha, normal arrow, no highlight, then a full redraw for the
            // target's ready state; both steps need a non-null _target.
            SetPointAlpha(0.5f);
            TargetArrow.transform.localScale = Vector3.one;
            pointActive.gameObject.SetActive(false);
            
            SwitchIndicatorState(_target.ReadyToEnter);
        }
    }

    public void SetPointColor(Color color)
    {
        pointSprite.color = color;
        pointActive.color = color;
        TargetArrow.color = color;
    }

    public void SetPointAlpha(float alpha)
    {
        // Changes only the point's alpha; the arrow follows only when the target is not ready to
        // enter, since SwitchIndicatorState colors the entering arrow.
        Color color = pointSprite.color;
        color.a = alpha;
        pointSprite.color = color;
        
        if (!_target.ReadyToEnter)
        {
            TargetArrow.color = color;
        }
    }

    public void OnPointerEnterDelegate(PointerEventData data)
    {
        // Only entering characters react: the character gets its grade outline, the point is
        // focused, and its thumb grows.
        if (_target.ReadyToEnter)
        {
            _target.AnimationController.ShowStrokeByGradeColor();
            SetPointFocused(true);
            ArrivalCharThumbManager.Instance.SetThumbFocused(_target, true);
        }
    }

    public void OnPointerExitDelegate(PointerEventData data)
    {
        if (_target.ReadyToEnter)
        {
            _target.AnimationController.HideStrokeByGradeColor();
            SetPointFocused(false);
            ArrivalCharThumbManager.Instance.SetThumbFocused(_target, false);
        }
    }

    private void SwitchArrowOrder()
    {
        // Arrow order by grade: NORMAL 3, RARE 4, UNIQUE 5, STORY 6; other grades keep their
        // previous order.
        switch (Target.Grade)
        {
            case CharacterGrade.NORMAL:
                TargetArrow.sortingOrder = defaultLineLayerOrder;
                break;
            case CharacterGrade.RARE:
                TargetArrow.sortingOrder = defaultLineLayerOrder + 1;
                break;
            case CharacterGrade.UNIQUE:
                TargetArrow.sortingOrder = defaultLineLayerOrder + 2;
                break;
            case CharacterGrade.STORY:
                TargetArrow.sortingOrder = defaultLineLayerOrder + 3;
                break;
        }

    }

    private void SwitchIndicatorState(bool isEnter)
    {
        // Without an arrival tile the indicator hides and nothing else is updated.
        if (_target.ActionController.ArrivalTileForIndicator == null)
        {
            gameObject.SetActive(false);
            return;
        }

        Vector3 tilePosition = _target.ActionController.ArrivalTileForIndicator.transform.position;
        float tillingValue;
        Color lineColor;

        if (isEnter)
        {
            // Each target reuses its existing thumb, which is moved to the tile, or gets a new
            // one.
            ArrivalCharacterThumb ArrivalCharThumb = ArrivalCharThumbManager.Instance.Find(_target);

            if (ArrivalCharThumb == null)
            {
                ArrivalCharThumb = ArrivalCharThumbManager.Instance.CreateArrivalCharThumb(_target, tilePosition);
            }
            else
            {
                ArrivalCharThumb.SetPosition(tilePosition);
            }

            pointSprite.sprite = pointSpriteforEnter;
            pointSprite.transform.localPosition = Vector3.zero;
            pointActive.sprite = pointSpriteforEnter;

            pointPosition.transform.position = tilePosition;

            // The tile map depends on free mode; the middle line point keeps the character's x and
            // z at the height of the tile GetTile returns for the target's camp with 12 and 0.
            TileMap tileMapTmp = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap;
            Vector3 firstPosition = new Vector3(_target.transform.position.x, tileMapTmp.GetTile(_target.Camp, 12, 0).transform.position.y, _target.transform.position.z);
            // The SEASIDE camp runs to x = 4.8 with the arrow turned -90 degrees; the other camp runs to
            // -4.8 with +90.
            Vector3 lastPosition = new Vector3(_target.Camp == CampType.SEASIDE ? 4.8f : -4.8f, firstPosition.y, tilePosition.z);

            // The line goes from the character to that height and then across to the field edge.
            pointLine.positionCount = 3;
            pointLine.SetPosition(0, _target.transform.position);
            pointLine.SetPosition(1, firstPosition);
            pointLine.SetPosition(2, lastPosition);

            // The arrow's world position is lastPosition passed through this transform's
            // InverseTransformVector, which undoes rotation and scale but not translation.
            TargetArrow.transform.position = base.transform.InverseTransformVector(lastPosition);
            TargetArrow.transform.localRotation = Quaternion.Euler(0F, 0F, _target.Camp == CampType.SEASIDE ? -90 : 90);

            gameObject.SetActive(true);

            // Sets the line material's _Velocity to 2.5 here and to 0.75 in normal mode.
            pointLine.material.SetFloat("_Velocity", 2.5f);
            // Only entering points take pointer events; normal mode turns the collider off.
            pointSprite.GetComponent<Collider2D>().enabled = true;
        }
        else
        {
            gameObject.SetActive(true);
            pointLine.gameObject.SetActive(true);
            TargetArrow.gameObject.SetActive(true);

            pointSprite.sprite = pointSpriteforNormal;
            pointSprite.transform.localPosition = new Vector3(0f, 0.45f, 0f);
            pointActive.sprite = pointSpriteforNormal;

            // Switching from entering to normal replays the point's scale tween and snaps to the
            // tile; staying in normal mode glides there over 0.1 s.
            if (_enterMode != isEnter)
            {
                TweenScale currentTween = pointSprite.GetComponent<TweenScale>();
                currentTween.ResetToBeginning();
                currentTween.PlayForward();

                pointPosition.transform.position = tilePosition;
            }
            else
            {
                LeanTween.move(pointPosition.gameObject, tilePosition, 0.10f).setEase(LeanTweenType.easeInOutQuart);
            }

            pointLine.positionCount = 2;
            // With the point raised to (0, 0.45, 0), the line ends at the tile plus (0, 1.2, 0),
            // that is 0.9 from the doubled offset plus 0.3.
            Vector3 targetWorldPosition = tilePosition + pointSprite.transform.localPosition * 2f + new Vector3(0f,0.30f,-0.00f);
            pointLine.SetPosition(0, _target.transform.position);
            pointLine.SetPosition(1, targetWorldPosition); 
            
            TargetArrow.transform.localPosition = new Vector3(0f, 1.06f, 0f);
            TargetArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);

            pointLine.material.SetFloat("_Velocity", 0.75f);
            pointSprite.GetComponent<Collider2D>().enabled = false;
        }

        // Shared styling keyed on ReadyToEnter: width 0.45 or 0.32, tiling -2 or -3, start alpha
        // 0.3, end alpha 0.98 or 0.8, and the arrow takes the end color.
        pointLine.startWidth = pointLine.endWidth = Target.ReadyToEnter ? focusingLineWidth : defaultLineWidth;
        pointLine.material.SetTexture("_Texture2D", defaultLineTexture2D);
        tillingValue = Target.ReadyToEnter ? -2 : -3;
        pointLine.material.SetVector("TilingOffset", new Vector2(tillingValue, 1));
        
        
        lineColor = pointSprite.color;
        lineColor.a = defaultLineAlpha;
        pointLine.startColor = lineColor;
        lineColor.a = Target.ReadyToEnter ? 0.98f : 0.8f;
        pointLine.endColor = lineColor;
        TargetArrow.color = lineColor;
        
        pointLine.sortingOrder = defaultLineLayerOrder;

        // Remembered so the next call can detect a mode change.
        _enterMode = isEnter;
        
        SwitchArrowOrder();
    }

    private void OnDestroy()
    {
        // Removes the handler added in Awake.
        CharacterManager.Instance.OnCalculateAllPathOfChars -= UpdateIndicators;
    }
}
