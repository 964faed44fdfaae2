/*
 * Shows one worker-cost slot on a happening card. The item comes from the card's case: the
 * reserved item when RESERVED, the in-progress item when COPED, and none otherwise, which hides
 * the slot. The cost at the given order is read, and the slot is shown only when that cost is a
 * worker type. The count label is hidden for staff workers. One named item is special-cased to
 * show a fixed icon in order 1 only.
 */
using UnityEngine;

public class UIWorkerItemForHpn : MonoBehaviour
{
    public UILabel _txtWorkerCost;

    [SerializeField] private UIHappeningCard _uiHpnCard;
    [SerializeField] private UISprite _workerImg;


    public void InitWorkerItem()
    {
        transform.gameObject.SetActive(false);
    }

    public void ReflectHpnItemToWorkerItem(int costOrder)
    {
        HappeningItem hpnItem;
        string namePostfix;


        HpnCaseState caseState = _uiHpnCard.RefHpnCase.State;


        switch (caseState)
        {
            case HpnCaseState.RESERVED:
                hpnItem = _uiHpnCard.RefHpnCase.CurReservedHpnItem;
                namePostfix = "_reserved";
                break;
            case HpnCaseState.COPED:
                hpnItem = _uiHpnCard.RefHpnCase.CurProgressingItem;
                namePostfix = "_disabled"; //coped에서 바로 해결하는 경우
                break;
            default:
                hpnItem = null;
                namePostfix = null;
                break;
        }


        if (hpnItem == null)
        {
            transform.gameObject.SetActive(false);
            return;
        }


        // For this item only costOrder 1 is shown, using cost-type icon 9 and the value of its
        // first cost order with the label hidden; any other order hides the slot.
        if (hpnItem.UName == "hpnS_t06w4_vacation_choice1")
        {
            string spriteNamePrefix;

            if (costOrder == 1)
            {
                spriteNamePrefix = DICommonResourceNames.GetSpriteNamePrefix_HpnCard_CostType(9);
                _workerImg.spriteName = spriteNamePrefix + namePostfix;

                _txtWorkerCost.gameObject.SetActive(false);
                _txtWorkerCost.text = hpnItem.SelectCostTypeAndValue(1).Item2.ToString();

                transform.gameObject.SetActive(true);
            }
            else
            {
                transform.gameObject.SetActive(false);
            }
            return;
        }


        (CostType costType, int cost) = hpnItem.SelectCostTypeAndValue(costOrder);

        if (CommonMethods.IsWorker(costType))
        {
            string spriteNamePrefix = DICommonResourceNames.GetSpriteNamePrefix_HpnCard_CostType((int)costType);
            _workerImg.spriteName = spriteNamePrefix + namePostfix;


            // Staff workers show only their icon, while other worker types also show the count; a
            // cost of 2, for example, appears as "2".
            _txtWorkerCost.gameObject.SetActive(!CommonMethods.IsStaffWorker(costType));
            _txtWorkerCost.text = cost.ToString();

            transform.gameObject.SetActive(true);
        }
        else
        {
            transform.gameObject.SetActive(false);
        }
    }
}
