/*
 * Shows one of two groups of lobby help objects, the keyboard/mouse set or the gamepad set,
 * depending on the device Managers reports as current. It then repositions the grid and replays
 * the tweens. It refreshes on Start and on each control change event, and OnEnable refreshes only
 * while the updated flag is clear. The two lists sit in _listOfLists in index order,
 * keyboard/mouse then gamepad, matching the index SetDescListGroup takes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

// 로비 씬에서 Gamepad인지 키보드,마우스 인지에 따라 버튼 이름 다르게 표시.
public class UIGamepadDescriptionInLobby : MonoBehaviour
{
    [SerializeField] private List<GameObject> _objsAtKeyboardMouse;
    [SerializeField] private List<GameObject> _objsAtGamePad;
    [SerializeField] private UIGrid _gridList;

    [SerializeField] private UITweener[] _tween;

    /// <summary>
    /// Guards OnEnable, which Unity calls before Start, while _listOfLists is still empty.
    /// </summary>
    private bool _mStarted = false;
    /// <summary>
    /// OnEnable refreshes only while this is false; UpdateInfo sets it.
    /// </summary>
    private bool _mUpdated = false;

    private void Start()
    {
        // Order matters: index 0 must be keyboard/mouse and index 1 gamepad, to match
        // SetDescListGroup.
        _listOfLists.Add(_objsAtKeyboardMouse);
        _listOfLists.Add(_objsAtGamePad);

        Managers.Instance.controlChangedAction += OnControlsChanged;
        UpdateInfo();

        _mStarted = true;
    }

    private void OnDestroy()
    {
        Managers.Instance.controlChangedAction -= OnControlsChanged;
    }

    private void OnControlsChanged(PlayerInput input)
    {
        _mUpdated = false;
        UpdateInfo();
    }

    private void OnEnable()
    {
        if (_mStarted == false)
            return;

        if (_mUpdated == false)
            UpdateInfo();
    }

    /// <summary>
    /// Filled in Start; until then SetDescListGroup returns without changing anything.
    /// </summary>
    private List<List<GameObject>> _listOfLists = new List<List<GameObject>>();

    private void UpdateInfo()
    {
        _mUpdated = true;

        // 현재 어떤 입력장치를 쓰는지에 따른 UI변경
        if (Managers.Instance.IsCurrentDeviceGamepad)
            SetDescListGroup(1);
        else
            SetDescListGroup(0);

        if (_gridList != null)
            _gridList.Reposition();
    }

    //-1 : 모두 끄기, 0 : 키보드/마우스, 1 : 게임패드
    public void SetDescListGroup(int nIndex)
    {
        if (_listOfLists.Count == 0)
            return;


        // Every object in both groups is turned off first, so only the chosen group ends up
        // visible. An index of -1 stops with all hidden. Any index other than 0 or 1 also leaves
        // all hidden, but still repositions and plays the tweens.
        for (int i = 0; i < _listOfLists.Count; ++i)
        {
            if (_listOfLists[i].Count > 0)
            {
                foreach (GameObject obj in _listOfLists[i])
                {
                    obj.gameObject.SetActive(false);
                }
            }
        }
        if (-1 == nIndex)
            return;

        switch (nIndex)
        {
            case 0:
                if (_objsAtKeyboardMouse.Count > 0)
                {
                    foreach (GameObject obj in _objsAtKeyboardMouse)
                    {
                        obj.gameObject.SetActive(true);
                    }
                }
                break;

            case 1:
                if (_objsAtGamePad.Count > 0)
                {
                    foreach (GameObject obj in _objsAtGamePad)
                    {
                        obj.gameObject.SetActive(true);
                    }
                }
                break;
        }

        if (_gridList != null)
            _gridList.Reposition();

        PlayTweens();
    }


    public void PlayTweens()
    {
        // Each tween is reset before it plays forward, so its animation restarts from the
        // beginning on every switch.
        if (_tween.Length > 0)
        {
            for (int i = 0, imax = _tween.Length; i < imax; ++i)
            {
                UITweener tween = _tween[i];
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }
}
