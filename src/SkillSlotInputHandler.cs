/*
 * Shows a tooltip for the skill on a tile when the pointer enters its slot, and hides it on exit.
 * Awake caches the parent's SkillInfoTile and SkillTile and this object's SkillInfoType, so the
 * parent must carry both components.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class SkillSlotInputHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    SkillInfoTile _parentUICtrlComponent;
    SkillInfoType _refSkillType;
    SkillTile _refSkillTile;
    void Awake()
    {
        _parentUICtrlComponent = transform.parent.GetComponent<SkillInfoTile>();
        _refSkillTile = transform.parent.GetComponent<SkillTile>();
        _refSkillType = GetComponent<SkillInfoType>();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // No tooltip appears when UICamera.Raycast hits at the mouse position. An active slot
        // shows one only while the left button is held.
        if (UICamera.Raycast(Input.mousePosition))
        {
            return;
        }
        if (_refSkillType.IsActiveSlot && (Input.GetMouseButton(0) == false))
        {
            return;
        }

        MouseControl.SetCursor(MouseCursorType.Default);
        if (_refSkillTile.RefSkillOnTile != null)
        {
            // 툴팁 생성
            Vector3 tmpPos = Camera.main.WorldToViewportPoint(transform.position + new Vector3(0f, -0.15f, 0f));
            // Anchors the tooltip 0.15 world units below the slot, mapped through the main
            // camera's viewport into the UI camera's world space.
            tmpPos = UICamera.mainCamera.ViewportToWorldPoint(tmpPos);

            // 스킬 이름
            if (_refSkillTile.RefSkillOnTile.UName.Contains("mSkill_Wea_"))
            {
                // Skills whose UName contains mSkill_Wea_ get the Unable cursor but still show the
                // tooltip.
                MouseControl.SetCursor(MouseCursorType.Unable);
            }
            string strSkillName = _refSkillTile.RefSkillOnTile.L10N_Name;
            string strSkillDesc = _refSkillTile.RefSkillOnTile.L10N_Desc;

            // 남은 턴을 추가해야함
            string tmpStrRemainedTurn = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_REMAINEDTURN", true), _refSkillTile.RefSkillOnTile.RemainedTurnForArea);

            string strSkillDescWithRemainedTurn = strSkillDesc ?? "";
            strSkillDescWithRemainedTurn += $"\n<color=#{ColorUtility.ToHtmlStringRGB(UIColor.Yellow)}>{tmpStrRemainedTurn}</color>";
            CommonToolTip.Instance.Show(strSkillName, strSkillDescWithRemainedTurn, tmpPos);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        CommonToolTip.Instance.Hide();

        // The parent is told about hover-out only for active slots; the tooltip is hidden in every
        // case.
        if (_refSkillType.IsActiveSlot)
        {
            _parentUICtrlComponent.SlotHoverInOrOut(false);
        }
    }
}
