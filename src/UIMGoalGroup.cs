/*
 * Ties the monthly goal sticker list and the goal item list together so they are initialized,
 * shown and hidden as one. Each time the group is enabled, the item scroll view's drag amount is
 * reset to zero. Every frame, Update reads the "Pan" action from the "UI" action map and scrolls
 * the item list, as long as scrollActive is set.
 */
using UnityEngine;


public class UIMGoalGroup : MonoBehaviour
{
    [SerializeField] UIMGoalStickerList _uIMGoalStickerList;
    [SerializeField] UIMGoalItemList _uIMGoalItemList;
    [SerializeField] UIScrollView _itemListScrollView;

    /// <summary>
    /// Clearing this stops pan input from scrolling the item list.
    /// </summary>
    public bool scrollActive = true;

    public void Init()
    {
        _uIMGoalStickerList.InitMGoalStickerList();
        _uIMGoalItemList.InitMGoalItemList();
    }

    public void ShowGroup()
    {
        this.gameObject.SetActive(true);
        _uIMGoalStickerList.gameObject.SetActive(true);
        _uIMGoalItemList.gameObject.SetActive(true);
    }

    public void HideGroup()
    {
        this.gameObject.SetActive(false);
        _uIMGoalStickerList.gameObject.SetActive(false);
        _uIMGoalItemList.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        _itemListScrollView.SetDragAmount(0, 0, false);
    }

    void Update()
    {
        if (!scrollActive)
            return;
            
        // Scroll up or down with the UI pan input
        Vector2 input = Managers.Instance.GetComponent<UnityEngine.InputSystem.PlayerInput>().actions.FindActionMap("UI").FindAction("Pan").ReadValue<Vector2>();
        // Input of 0.1 or less is ignored. Only the vertical component scrolls, scaled by 0.05
        // each frame.
        if (input.magnitude > 0.1f)
        {
            _itemListScrollView.Scroll(input.y * 0.05f);
        }
    }
    
}
