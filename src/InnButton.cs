/*
 * Highlights an inn sprite and shows a capacity tooltip while the pointer is over it. Awake adds
 * pointer-enter and pointer-exit entries to the EventTrigger already on the object. Enter turns on
 * the outline, shows the tooltip above the sprite and sets the clickable cursor, unless the
 * stage's action button is disabled or UICamera.Raycast reports a hit at the mouse. Exit always
 * clears the outline, hides the tooltip and restores the cursor.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class InnButton : MonoBehaviour
{
    [SerializeField] SpriteRenderer _sprite = null;

    // 0.0f ~ 1.0f
    void SetOutlineColor(float fAlpha)
    {
        // Writes fAlpha, from 0 to 1, to _OutlineAlpha. Renderer.material gives this renderer its
        // own material instance, so other sprites keep their outline.
        float Alpha = _sprite.material.GetFloat("_OutlineAlpha");
        Alpha = fAlpha;
        _sprite.material.SetFloat("_OutlineAlpha", Alpha);
    }

    private void Awake()
    {
        CreateEventTrigger();
    }

    // 오브젝트에 이벤트 트리거 넣기
    private void CreateEventTrigger()
    {
        void OnEvent(PointerEventData data)
        {
            OnPointerEnterDelegate(data);
        }

        void OnExitEvent(PointerEventData data)
        {
            OnPointerExitDelegate(data);
        }

        // GetComponent does not add an EventTrigger, so one must already be on this object.
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerEnter;
        entry.callback.AddListener((data) => { OnEvent((PointerEventData)data); });
        trigger.triggers.Add(entry);

        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.PointerExit;
        entry2.callback.AddListener((data) => { OnExitEvent((PointerEventData)data); });
        trigger.triggers.Add(entry2);
    }

    private void OnPointerEnterDelegate(PointerEventData data)
    {
        
        // Hovering does nothing while the action button is disabled.
        if(StageView.Instance.executeActionButton.IsEnabled == false)
        {
            return;
        }

        // A hit at the mouse position means UI covers the sprite, so there is no highlight or
        // tooltip.
        if (UICamera.Raycast(Mouse.current.position.ReadValue()))
        {
            return;
        }
        SetOutlineColor(0.8f);

        // The sprite's world position goes through the main camera's viewport into the UI camera's
        // world space, then 0.09 up so the tooltip sits above the sprite.
        Vector3 vPos = Camera.main.WorldToViewportPoint(transform.position);
        vPos = UICamera.mainCamera.ViewportToWorldPoint(vPos) + new Vector3(0, 0.09f, 0);

        var mouAvilable = InnManagerOnStage.Instance.CampStat_Mou.CurCapacity_All;
        var mouAvilableMax = InnManagerOnStage.Instance.CampStat_Mou.MaxCapacity_All;
        var seaAvilable = InnManagerOnStage.Instance.CampStat_Sea.CurCapacity_All;
        var seaAvilableMax = InnManagerOnStage.Instance.CampStat_Sea.MaxCapacity_All;

        // Sea counts come first, then mountain counts, split by a brown bar.
        string strTooltip =
            Localization.Get("STRSYS_UI_COMMON_BTN_TODAYLOG", true)
            + $"\n<sprite index=4> {seaAvilable}/{seaAvilableMax} <color=#{ColorUtility.ToHtmlStringRGB(UIColor.Brown400)}>|</color> <sprite index=4> {mouAvilable}/{mouAvilableMax}";

        CommonToolTip.Instance.Show(strTooltip, vPos);
        MouseControl.SetCursor(MouseCursorType.Clickable);
    }
    
    private void OnPointerExitDelegate(PointerEventData data)
    {
        // Runs even when enter returned early, so the reset does not depend on the enter checks.
        SetOutlineColor(0);
        CommonToolTip.Instance.Hide();
        MouseControl.SetToDefault();
    }
}
