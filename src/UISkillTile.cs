/*
 * A screen-space button that follows a SkillInfoType object in the world and forwards clicks,
 * hovers and delete requests to it. Init binds the target and starts with both buttons hidden. The
 * callbacks wired in Awake use _target, so Init must run before any click or hover. LateUpdate
 * projects the target's position through the main camera and the UI camera every frame.
 * UISkillTilePool sets its controller navigation and hover focus through
 * SetNavigationObjectsDirectly and HoverSetupButtonDirectly.
 */
using UnityEngine;

public class UISkillTile : MonoBehaviour
{
    [SerializeField]
    private UIButtonCallbackController _btnSetup;

    [SerializeField]
    private UIButton _btnDelete;

    private SkillInfoType _target;

    private Camera _camera;

    public UsableTileType SkillTileType = UsableTileType.NormalTile;

    public GameObject BtnSetupObj
    {
        get
        {
            return _btnSetup.gameObject;
        }
    }

    public GameObject BtnDeleteObj
    {
        get
        {
            return _btnDelete.gameObject;
        }
    }

    public UIKeyNavigationOnDeleteBtn BtnDeleteNavigation
    {
        get
        {
            return _btnDelete.GetComponent<UIKeyNavigationOnDeleteBtn>();
        }
    }

    public bool IsActivated
    {
        get
        {
            // UISkillTilePool reads this to find which tiles can take hover focus.
            return _btnSetup.gameObject.activeSelf;
        }
    }

    private void Awake()
    {
        _camera = Camera.main;
        if (_camera == null)
        {
            Debug.LogError("UI Main Camera is null");
        }

        // No null check here, unlike the mouse-out callback; it relies on Init having set _target.
        _btnSetup.SetCallbackClick(() => _target.ClickSkillTileBtn());

        _btnSetup.SetCallbackHover(() =>
        {
            _target.HoverSkillTileBtn(true);

            // 일정 영역에 도달하면 스킬 타일 컨테이너 스크롤
            if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
            {
                // Same projection as LateUpdate, then converted by the parent's
                // InverseTransformVector. A y outside -350..450 asks the target to move the camera
                // to its row.
                Vector3 newPos = _camera.WorldToViewportPoint(_target.transform.position);
                newPos = UICamera.mainCamera.ViewportToWorldPoint(newPos);
                newPos = transform.parent.InverseTransformVector(newPos);

                if (newPos.y < -350f || newPos.y > 450f)
                {
                    _target.FocusCameraThisSkillByRow();
                }
            }
        });

        _btnSetup.SetCallbackMouseOut(() =>
        {
            // Mouse-out checks for null, so it does nothing before Init.
            if (_target != null)
            {
                _target.HoverSkillTileBtn(false);
            }
        });
    }

    public void Init(SkillInfoType target)
    {
        _target = target;
        _target.BindSkillButton(this);

        // Tiles start inactive; the setup button appears only after Activate.
        Deactivate();
        ShowDeleteButton(false);
    }

    public void Activate()
    {
        _btnSetup.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        _btnSetup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reserved for skill setup button
    /// </summary>
    public void HoverSetupButtonDirectly()
    {
        // Switches to the controller scheme before setting the hover, so the hover is applied
        // under controller input.
        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        UICamera.hoveredObject = _btnSetup.gameObject;
    }

    public void ShowDeleteButton(bool isActive)
    {
        _btnDelete.gameObject.SetActive(isActive);
    }

    public void ClickToDelete()
    {
        _target.ClickDeleteBtn();
    }

    /// <summary>
    /// Reserved for delete button
    /// </summary>
    public void SetDeleteBtnAsHoveredObj()
    {
        // If the delete button is hidden, the hovered object stays unchanged.
        if (_btnDelete.gameObject.activeSelf)
            UICamera.hoveredObject = _btnDelete.gameObject;
    }

    public void SetNavigationObjectsDirectly(GameObject left, GameObject right, GameObject up, GameObject down)
    {
        // If the setup button has no UIKeyNavigation, nothing changes; a null argument clears that
        // direction.
        UIKeyNavigation nav = _btnSetup.GetComponent<UIKeyNavigation>();
        if (nav != null)
        {
            nav.onLeft = left;
            nav.onRight = right;
            nav.onUp = up;
            nav.onDown = down;
        }
    }

    private void LateUpdate()
    {
        if (_camera == null)
            return;

        // Runs after Update each frame and reads _target without a check, so it needs Init to have
        // run first.
        var newPos = _camera.WorldToViewportPoint(_target.transform.position);
        newPos = UICamera.mainCamera.ViewportToWorldPoint(newPos);
        transform.position = newPos;
    }
}
