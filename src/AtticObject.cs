using UnityEngine;

/// <summary>
/// Something Sara can interact with in the attic: an object opening the collection, or a
/// character starting a dialogue. It is focused while Sara stands within its range or the pointer
/// is over its indicator.
/// </summary>
public class AtticObject : MonoBehaviour
{
    public enum AtticObjectState
    {
        IDLE = 0,
        FOCUS = 1,
        INTERACT = 2,
        WALK = 3,
    }

    [SerializeField]
    private AtticObjectType _objectType;
    [SerializeField]
    private string _atticDiagName;
    /// <summary>
    /// Half the width, in world units, within which Sara touches the object.
    /// </summary>
    [SerializeField]
    private float _interactRangeX = 0.5f;
    [SerializeField]
    private Vector3 _balloonOffset = new Vector3(0f, 1.5f, 0f);

    public AtticAnimController animController;
    public UIAtticIndicator speechBubbleUI;

    private bool _isFocused;
    private bool _isFocusedByCollision;

    public AtticObjectType ObjectType { get { return _objectType; } }
    public string AtticDiagName { get { return _atticDiagName; } }

    public Vector3 GetBalloonPosition()
    {
        return transform.position + _balloonOffset;
    }

    /// <summary>
    /// True when a point's x lies within this object's touch range.
    /// </summary>
    public bool IsInRangeX(float x)
    {
        return Mathf.Abs(x - transform.position.x) <= _interactRangeX;
    }

    /// <summary>
    /// byCollision is true when Sara touches the object and false when the pointer hovers its
    /// indicator.
    /// </summary>
    public void OnFocus(bool byCollision)
    {
        _isFocusedByCollision |= byCollision;
        if (_isFocused)
            return;

        _isFocused = true;
        if (speechBubbleUI != null)
            speechBubbleUI.SetFocus(true);
        if (animController != null)
            animController.SetState(AtticObjectState.FOCUS);
    }

    public void OnUnfocus()
    {
        _isFocused = false;
        _isFocusedByCollision = false;
        if (speechBubbleUI != null)
            speechBubbleUI.SetFocus(false);
        if (animController != null)
            animController.SetState(AtticObjectState.IDLE);
    }

    /// <summary>
    /// Sara already at the object interacts at once; otherwise she walks to it first.
    /// </summary>
    public void PlayAction()
    {
        InnAtticManager manager = InnAtticManager.Instance;
        if (manager == null || manager.IsSaraMoving)
            return;

        if (_isFocusedByCollision || IsInRangeX(manager.Sara.transform.position.x))
        {
            Interact();
            return;
        }

        Vector2 destination = new Vector2(transform.position.x, manager.Sara.transform.position.y);
        manager.MoveSaraTo(destination, Interact);
    }

    private void Interact()
    {
        if (animController != null && _objectType != AtticObjectType.OBJECT)
            animController.SetState(AtticObjectState.INTERACT);

        InnAtticManager.Instance.InteractWithObject(this);
    }
}
