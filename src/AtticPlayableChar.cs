using System;
using UnityEngine;

/// <summary>
/// Sara in the attic. She walks left and right with the Navigate input, or on her own to a point
/// (StartMoving), stays inside the room's playable range, faces where she goes, and focuses the
/// object she stands at.
/// </summary>
public class AtticPlayableChar : MonoBehaviour
{
    [SerializeField]
    private float _moveSpeed = 3f;
    [SerializeField]
    private Vector3 _balloonOffset = new Vector3(0f, 2f, 0f);
    // Within this distance an automatic walk counts as arrived.
    [SerializeField]
    private float _arriveDistance = 0.05f;

    public AtticAnimController animController;

    private bool _isAutoMoving;
    private Vector2 _destination;
    private Action _callbackArrive;
    private bool _isWalking;
    private AtticObject _touchingObj;

    public bool IsMoving { get { return _isAutoMoving; } }

    public Vector3 GetBalloonPosition()
    {
        return transform.position + _balloonOffset;
    }

    public void StartMoving(Vector2 destination, Action callback)
    {
        Vector2 range = GetPlayableRangeX();
        _destination = new Vector2(Mathf.Clamp(destination.x, range.x, range.y), transform.position.y);
        _callbackArrive = callback;
        _isAutoMoving = true;
        SetWalking(true);
    }

    /// <summary>
    /// Stops an automatic walk where she is; its arrival callback never runs.
    /// </summary>
    public void StopAutoMoving()
    {
        _isAutoMoving = false;
        _callbackArrive = null;
        SetWalking(false);
    }

    public void LookAtThis(Transform target)
    {
        if (target == null)
            return;
        Face(target.position.x - transform.position.x);
    }

    void Update()
    {
        if (_isAutoMoving)
            UpdateAutoMoving();
        else
            UpdateManualMoving();

        UpdateFocusedObject();
    }

    private void UpdateAutoMoving()
    {
        float dx = _destination.x - transform.position.x;
        if (Mathf.Abs(dx) <= _arriveDistance)
        {
            transform.position = new Vector3(_destination.x, transform.position.y, transform.position.z);
            _isAutoMoving = false;
            SetWalking(false);

            Action callback = _callbackArrive;
            _callbackArrive = null;
            // Lobby input was turned off by MoveSaraTo; StopSaraMoving gives it back.
            InnAtticManager.Instance.StopSaraMoving();
            callback?.Invoke();
            return;
        }

        Face(dx);
        float step = Mathf.Min(Mathf.Abs(dx), _moveSpeed * Time.deltaTime);
        MoveX(Mathf.Sign(dx) * step);
    }

    /// <summary>
    /// Input is ignored while a popup or a dialogue is open.
    /// </summary>
    private void UpdateManualMoving()
    {
        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0
            || AtticDialogueManager.isActive || !DialoguePortraitPopup.Instance.isEnd)
        {
            SetWalking(false);
            return;
        }

        if (Managers.Instance == null || Managers.Instance.InputActions == null)
            return;

        float inputX = Managers.Instance.InputActions.FindActionMap("UI").FindAction("Navigate").ReadValue<Vector2>().x;
        if (Mathf.Abs(inputX) < 0.1f)
        {
            SetWalking(false);
            return;
        }

        SetWalking(true);
        Face(inputX);
        MoveX(Mathf.Sign(inputX) * _moveSpeed * Time.deltaTime);
    }

    private void MoveX(float dx)
    {
        Vector2 range = GetPlayableRangeX();
        float x = Mathf.Clamp(transform.position.x + dx, range.x, range.y);
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// A room without a range (zero vector) leaves her free to walk.
    /// </summary>
    private Vector2 GetPlayableRangeX()
    {
        Vector2 range = InnAtticManager.Instance.GetPlayableRangeXAtCurrentRoom();
        if (range == Vector2.zero)
            return new Vector2(float.MinValue, float.MaxValue);
        return range;
    }

    /// <summary>
    /// The nearest object in touch range is focused; stepping away from it clears the focus.
    /// </summary>
    private void UpdateFocusedObject()
    {
        AtticRoomGroup room = AtticRoomLoader.Instance.CurrentRoomGroup;
        if (room == null)
            return;

        float x = transform.position.x;
        AtticObject nearest = null;
        float nearestDist = float.MaxValue;
        foreach (AtticObject obj in room.AtticObjects)
        {
            if (obj == null || !obj.gameObject.activeInHierarchy || !obj.IsInRangeX(x))
                continue;

            float dist = Mathf.Abs(obj.transform.position.x - x);
            if (dist < nearestDist)
            {
                nearest = obj;
                nearestDist = dist;
            }
        }

        // Only a change of the touched object is passed on, so a focus made by hovering an
        // indicator is left alone while Sara touches nothing.
        if (nearest == _touchingObj)
            return;

        if (nearest != null)
            InnAtticManager.Instance.FocusObjectByCollision(nearest);
        else
            InnAtticManager.Instance.UnfocusObject();
        _touchingObj = nearest;
    }

    private void Face(float dirX)
    {
        if (Mathf.Abs(dirX) < 0.0001f)
            return;

        Vector3 scale = transform.localScale;
        float sizeX = Mathf.Abs(scale.x);
        transform.localScale = new Vector3(dirX < 0 ? -sizeX : sizeX, scale.y, scale.z);
    }

    private void SetWalking(bool isWalking)
    {
        if (_isWalking == isWalking)
            return;

        _isWalking = isWalking;
        if (animController != null)
            animController.SetState(isWalking ? AtticObject.AtticObjectState.WALK : AtticObject.AtticObjectState.IDLE);
    }
}
