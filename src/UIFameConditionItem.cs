/*
 * One row in the fame upgrade condition list, styled from a FameUpgradeUIInfo. Unsatisfied
 * conditions show plain Brown600 text. Conditions satisfied but not this week fade to Brown300
 * with a success icon and a strike-through. Conditions satisfied this week use Safe500 with the
 * "icon_goal_success_ing" sprite.
 */
using UnityEngine;

public class UIFameConditionItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _label_conditionTitle;
    [SerializeField]
    private UISprite _imgState;
    [        SerializeField] 
    private UISprite _imgStrikeThrough;

    private protected bool m_start = false;
    private protected float max_width;
    private protected Vector3 origin_checkGroupOfPosition = Vector3.zero;

    public virtual void SetCondition(FameUpgradeUIInfo upgradeUIInfo)
    {
        Color fontColor = UIColor.Brown600;
        // Both icons are reset first, so a reused row carries no state from a previous condition.
        _imgState.gameObject.SetActive(false);
        _imgStrikeThrough.gameObject.SetActive(false);
        if (upgradeUIInfo.isSatisfied)
        {
            // Only a condition not satisfied this week gets the strike-through.
            if (!upgradeUIInfo.isSatisfiedOnThisWeek)
            {
                fontColor = UIColor.Brown300;
                _imgState.gameObject.SetActive(true);
                _imgState.spriteName = "icon_goal_success";
                _imgStrikeThrough.gameObject.SetActive(true);

            }
            else
            {
                fontColor = UIColor.Safe500;
                _imgState.gameObject.SetActive(true);
                _imgState.spriteName = "icon_goal_success_ing";
            }
        }
        else
        {
            fontColor = UIColor.Brown600;
        }

        _label_conditionTitle.color = fontColor;
        _label_conditionTitle.text = upgradeUIInfo.l10nDesc;
        // Setting a condition also shows the row; HideItem hides it.
        gameObject.SetActive(true);
    }

    public void HideItem()
    {
        gameObject.SetActive(false);
    }
}
