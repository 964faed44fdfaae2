/*
 * Shows one monthly goal row: the goal description, a state icon, a strike-through and a table
 * line, plus an optional indent that marks membership in an OR group. The label width and
 * check-group position are captured once, in Start or on the first InitMGoalItem, whichever runs
 * first. They serve as the baseline for clamping and indenting. InitMGoalItem maps the goal's UI
 * state to a text color and icons, and SetOrGroup then shifts the check group and sets the line
 * alpha. Subclasses extend InitMGoalItem.
 */
using UnityEngine;

public class UIMGoalItem : MonoBehaviour
{
    [SerializeField] UILabel _label_MGoalTitle;
    [SerializeField] UISprite _imgState;
    [SerializeField] UISprite _imgStrikeThrough;
    [SerializeField] UISprite _tableLine;
    
    [SerializeField] GameObject _leftCheckGroup;
    protected Vector3 origin_checkGroupOfPosition = Vector3.zero;

    [SerializeField] protected UIScrollView refScrollView;

    /// <summary>
    /// Guards GetOriginValues so the baselines come from the untouched layout, not from a resized
    /// label or an indented group.
    /// </summary>
    protected bool m_start = false;
    protected float max_width;

    void Start()
    {
        if (!m_start)
        {
            GetOriginValues();
        }
    }

    protected void GetOriginValues()
    {
        // The width is read before any text is set, and it becomes the cap for every later title.
        max_width = _label_MGoalTitle.width;
        origin_checkGroupOfPosition = _leftCheckGroup.transform.localPosition;
        m_start = true;
    }

    public virtual void InitMGoalItem(MonthlyGoal refMonGoal)
    {
        UIMgState uiMgState = refMonGoal.CurUImGoalState;

        if (!m_start)
        {
            GetOriginValues();
        }


        // Defaults are both icons hidden and Brown600. SECRET, FAIL_ING and unmatched states keep
        // them, so they show plain text only.
        Color textColor = UIColor.Brown600;
        _imgState.gameObject.SetActive(false);
        _imgStrikeThrough.gameObject.SetActive(false);

        switch (uiMgState)
		{
			case UIMgState.ALWAYS:

                textColor = UIColor.Brown600;
                _imgState.gameObject.SetActive(true);
                _imgState.spriteName = "icon_goal_always";
				break;

			case UIMgState.SUCCESSED:

                textColor = UIColor.Brown300;  
                _imgState.gameObject.SetActive(true);
                _imgState.spriteName = "icon_goal_success";
                _imgStrikeThrough.gameObject.SetActive(true);
                break;


            case UIMgState.SUCCESS_SOON:

                textColor = UIColor.Brown300;  
                _imgState.gameObject.SetActive(true);
                _imgState.spriteName = "icon_goal_success";
                _imgStrikeThrough.gameObject.SetActive(true);
				break;

            case UIMgState.SUCCESS_ING:

                textColor = UIColor.Safe500;  
                _imgState.gameObject.SetActive(true);
                _imgState.spriteName = "icon_goal_success_ing";
				break;

            case UIMgState.SECRET:

                textColor = UIColor.Brown600;  
                break;

            case UIMgState.FAIL_ING:

                textColor = UIColor.Brown600;  
                break;

            case UIMgState.FAIL_SOON:   // 첫 판별 시점에서의 실패

               
                textColor = UIColor.Brown300;    
                _imgState.gameObject.SetActive(true);
                _imgState.spriteName = "icon_goal_failed";
				break;

            case UIMgState.FAILED:

                textColor = UIColor.Brown300;  
                _imgState.gameObject.SetActive(true);
                _imgState.spriteName = "icon_goal_failed";
				break;

			default:
				break;
		}


        // Color, overflow and width are applied only when the description text changes. If a call
        // has the same text but a new state, it updates the icons but not the label.
        if (_label_MGoalTitle.text != refMonGoal.L10N_Desc)
        {
            // The label first grows freely to fit the text. If it then exceeds the captured width,
            // it switches to clamping at that width. For example, a 420-wide title with a max of
            // 300 is clamped to 300.
            _label_MGoalTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
            _label_MGoalTitle.color = textColor;
            _label_MGoalTitle.text = refMonGoal.L10N_Desc;
            if (max_width < _label_MGoalTitle.width)
            {
                _label_MGoalTitle.overflowMethod = UILabel.Overflow.ClampContent;
                _label_MGoalTitle.width = (int)max_width;
            }
        }

        // The line alpha is reset here, and a SetOrGroup call made afterwards may lower it.
        _tableLine.alpha = 0.8f;
        this.gameObject.SetActive(true);
    }

    public void SetOrGroup(bool isActive, bool start = true) // start img or end img 구분
    {
        if (isActive)
        {
            // Group members are indented 24 units from the baseline. Only the member flagged as
            // the start gets the faint 0.3 line, and non-members return to the baseline position.
            _leftCheckGroup.transform.localPosition = origin_checkGroupOfPosition + new Vector3(24f, 0, 0);
            if (start) _tableLine.alpha = 0.3f;
            else _tableLine.alpha = 0.8f;
        }
        else
        {
            _leftCheckGroup.transform.localPosition = origin_checkGroupOfPosition;
            _tableLine.alpha = 0.8f;
        }
    }

    public void HideItem()
    {
        this.gameObject.SetActive(false);
    }
}
