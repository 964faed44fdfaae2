/*
 * Fills a fixed set of goal rows from the current theme's monthly goals and draws a bracket image
 * that spans an OR group. The goal data comes from free-mode or record data depending on the view.
 * Rows beyond the goal count are hidden, and goals beyond the row count get no row. Every goal
 * with a nonzero GroupIndex is marked as a group member. After the grid repositions, the bracket
 * is centered between the first and last member rows and sized to cover them.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIMGoalItemList : MonoBehaviour
{
    [SerializeField] UIGrid _grid;
    [SerializeField] List<UIMGoalItem> _mGoalLists;
    [SerializeField] UISprite _imgOrGroup;

    public void InitMGoalItemList()
    {
        InitMGoalItems();
    }

    private void InitMGoalItems()
    {
        // These hold the first and last group row indices, with -1 meaning unset. Each later
        // member overwrites the second slot, so one bracket spans from the first member to the
        // last, whatever their GroupIndex values.
        int[] orConditionIndices = {-1, -1};
        List<MonthlyGoal> monGoalLists = IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo.CurMonGoals : RecordDataManager.Instance.CurThemeInfo.CurMonGoals;

        // mGoalList挫가 디폴트 UIMGoalItem을 넘어가면 생성하지 않는다.

        for (int i = 0; i < _mGoalLists.Count; ++i)
        {
            //엑스트라 Item 소멸
            if (i >= monGoalLists.Count)
            {
                _mGoalLists[i].HideItem();
            }
            else 
            {
                Debug.Log(string.Format("Try init mgoalItem - {0}", monGoalLists[i].UID));
                
                // Item 초기화
                _mGoalLists[i].InitMGoalItem(monGoalLists[i]);
                
                //OR이면
                if (monGoalLists[i].GroupIndex != 0)
                {
                    if (orConditionIndices[0] == -1)
                    {
                        orConditionIndices[0] = i;
                        _mGoalLists[i].SetOrGroup(true, true);
                    }
                    else
                    {
                        orConditionIndices[1] = i;
                        _mGoalLists[i].SetOrGroup(true, false);
                    }   

                }
                else
                {
                    _mGoalLists[i].SetOrGroup(false, true);
                }
            }
        }
            
        // This runs before row positions are read, so the bracket uses the laid-out positions.
        _grid.Reposition();


        // Both ends are required, so a group with a single member hides the bracket.
        if (orConditionIndices[0] != -1 && orConditionIndices[1] != -1 && _imgOrGroup != null)
        {
            _imgOrGroup.gameObject.SetActive(true);

            // The bracket's world y is the midpoint of the two rows, after which its local x and z
            // are zeroed. Members in rows 1 and 3 with a cell height of 60 give a height of
            // (3-1+1)*60+4 = 184.
            float yPos = (_mGoalLists[orConditionIndices[0]].transform.position.y + _mGoalLists[orConditionIndices[1]].transform.position.y) * 0.5f;
            _imgOrGroup.transform.position = new Vector3(0, yPos, 0);
            _imgOrGroup.transform.localPosition = new Vector3(0f, _imgOrGroup.transform.localPosition.y, 0f);
            _imgOrGroup.height = (int)((orConditionIndices[1] - orConditionIndices[0] + 1) * _grid.cellHeight + 4f);
        }
        else if (_imgOrGroup != null)
        {
            _imgOrGroup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// StageView asks the view whether it is in free mode, FM_ResultView is always free mode, and
    /// every other view uses record data.
    /// </summary>
    private bool IsFreeMode 
    { 
        get 
        {
            ViewType curType = ViewLoader.Instance.CurrentViewType;
            switch (curType)
            {
                case ViewType.StageView:
                    return StageView.Instance.IsFreeMode;
                case ViewType.FM_ResultView:
                    return true;
                default:
                    return false;
            }
        }
    }
}
