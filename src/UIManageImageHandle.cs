/*
 * Drag handle that slides horizontally between three snap points and reports the chosen camp from
 * its position: seaside at -maxDistance, inn at 0 and mountain at +maxDistance. While a press is
 * held, FixedUpdate eases the handle toward the pointer's x. On release it snaps to the nearest
 * allowed point and runs the callback set through SetActionStopDrag. SetToggleState decides which
 * sides may be chosen, and SetHandlePosition places the handle directly from code.
 */
using Spine;
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;

public class UIManageImageHandle : MonoBehaviour
{
    [Header("Handle Settings")]
    [SerializeField] float maxDistance = 500f;
    [SerializeField] float snapThreshold = 250f;
    [SerializeField] float deadZone = 40;
    [SerializeField] float smoothTime = 0.02f; // 이동 스무딩
    [SerializeField] float maxSpeed = 3000f; // 최대 속도

    private float _currentVelocityX; // 이동 속도

    /// <summary>
    /// Relies on exact float equality, which holds because OnReleaseHandle and SetHandlePosition
    /// write ±maxDistance exactly; any position partway along the slide reads as INN.
    /// </summary>
    public CampType selectedType
    {
        get
        {
            if(transform.localPosition.x == maxDistance)
            {
                return CampType.MOUNTAIN;
            }
            else if(transform.localPosition.x == -maxDistance)
            {
                return CampType.SEASIDE;
            }
            else
            {
                return CampType.INN;
            }
        }
    }


    System.Action _actionStopDrag;

    bool _mDrag;

    /// <summary>
    /// Index 0 is seaside and index 1 mountain; a false entry keeps the handle off that side.
    /// </summary>
    bool[] _toggleStates = new bool[] { true, true }; // available : true | reserved : false

    public void SetToggleState(bool seasideAvailable, bool mountainAvailable)
    {
        _toggleStates[0] = seasideAvailable;
        _toggleStates[1] = mountainAvailable;
    }

    public void SetActionStopDrag(System.Action actionStopDrag)
    {
        _actionStopDrag = actionStopDrag;
    }

    /// <summary>
    /// Press-release and click both lead into StopDrag. Its _mDrag guard means a release followed
    /// by a click runs the stop callback only once.
    /// </summary>
    void OnPress(bool isPress)
    {
        if (isPress)
        {
            StartDrag();
        }
        else
        {
            StopDrag();
        }
    }

    void OnClick()
    {
        StopDrag();
    }

    void StartDrag()
    {
        _mDrag = true;
    }

    void StopDrag()
    {
        if (!_mDrag)
        {
            return;
        }
        _mDrag = false;
        // Snapping happens before the callback, so the callback's read of selectedType sees a
        // final snap point.
        OnReleaseHandle();
        _actionStopDrag?.Invoke();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the smoothing advances at
    /// physics rate.
    /// </summary>
    void FixedUpdate()
    {
        if (!_mDrag)
        {
            return;
        }
            
        UpdateHandlePosition();
    }

    void UpdateHandlePosition()
    {
        // 마우스의 현재 x 위치를 [-1280, 1280] 범위로 변환
        float mouseX = Mouse.current.position.ReadValue().x * 2560f / Screen.width - 1280f;

        // Pointer x is scaled to a 2560-wide range centred on 0. For example, x 1440 on a
        // 1920-wide screen gives 1920 - 1280 = 640, which is later clamped to 500 with the default
        // maxDistance. A pointer over an unavailable side is pulled to 0.
        if (mouseX < 0)
        {
            if (!_toggleStates[0])
            {
                mouseX = 0;
            }
        }
        if (mouseX > 0)
        {
            if (!_toggleStates[1])
            {
                mouseX = 0;
            }
        }

        // Within 40 units of the centre (the default deadZone) the target becomes the centre.
        if (Mathf.Abs(mouseX) < deadZone)
        {
            mouseX = 0;
        }

        // 최대 거리 제한
        float targetX = Mathf.Clamp(mouseX, -maxDistance, maxDistance);

        // 현재 위치와 목표 위치의 중간값을 보간
        Vector3 currentPos = transform.localPosition;
        // SmoothDamp with a 0.02 s smooth time and a 3000 units per second cap makes the handle
        // trail the pointer closely without jumping.
        float smoothedX = Mathf.SmoothDamp(currentPos.x, targetX, ref _currentVelocityX, smoothTime, maxSpeed, Time.deltaTime);
        
        transform.localPosition = new Vector3(
            smoothedX,
            currentPos.y,
            currentPos.z
        );
    }

    /// <summary>
    /// Snap rule: past -snapThreshold goes to seaside and past +snapThreshold goes to mountain,
    /// each only when that side is available; anything else goes to the centre. With the defaults,
    /// x = 300 snaps to 500 and x = 200 snaps to 0.
    /// </summary>
    void OnReleaseHandle()
    {
        
        float x = transform.localPosition.x;
        float targetX;
        if (x < -snapThreshold && _toggleStates[0])
        {
            targetX = -maxDistance;
        }
        else if (x > snapThreshold && _toggleStates[1])
        {
            targetX = maxDistance;
        }
        else
        {
            targetX = 0f;
        }

        Vector3 currentPos = transform.localPosition;
        transform.localPosition = new Vector3(
            targetX,
            currentPos.y,
            currentPos.z
        );
    }

    /// <summary>
    /// For an unavailable side the handle is set 20 units toward it, then tweened back to the
    /// centre over 0.05 s with no sound. Otherwise the confirm sound plays, but only while the
    /// manage image panel is visible, so calls made before ShowMenu activates the panel stay
    /// silent.
    /// </summary>
    public void SetHandlePosition(CampType campType)
    {
        bool isPlaySound = true;
        switch (campType)
        {
            case CampType.MOUNTAIN:
                if (_toggleStates[1])
                {
                    transform.localPosition = new Vector3(
                    maxDistance,
                    transform.localPosition.y,
                    transform.localPosition.z
                );
                }
                else
                {
                    transform.localPosition = new Vector3(
                        20,
                        transform.localPosition.y,
                        transform.localPosition.z
                    );
                    TweenPosition.Begin(this.gameObject, 0.05f, Vector3.zero);
                    isPlaySound = false;
                }
                break;
            case CampType.SEASIDE:
                if (_toggleStates[0])
                {
                    transform.localPosition = new Vector3(
                    -maxDistance,
                    transform.localPosition.y,
                    transform.localPosition.z
                );
                }
                else
                {
                    transform.localPosition = new Vector3(
                        -20,
                        transform.localPosition.y,
                        transform.localPosition.z
                    );
                    TweenPosition.Begin(this.gameObject, 0.05f, Vector3.zero);
                    isPlaySound = false;
                }
                break;
            case CampType.INN:
            default:
                transform.localPosition = new Vector3(
                    0,
                    transform.localPosition.y,
                    transform.localPosition.z
                );
                break;
        }

        if (isPlaySound && InnLobbyView.Instance.manageImage.gameObject.activeSelf)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm");
        }
    }
}
