/*
 * Shows gamepad control hints and hides itself when the current input device is not a gamepad.
 * Start registers the four hint groups in mode order and subscribes to the Managers control-change
 * event, which re-runs UpdateInfo. That subscription lasts until OnDestroy, so it can reactivate
 * the object after it has hidden itself. SetDescListGroup picks the visible group, then relayouts
 * the grid and replays the tweens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class UIGamepadDescription : MonoBehaviour
{
    [SerializeField] private List<GameObject> _objsAtNormalMode;
    [SerializeField] private List<GameObject> _objsAtSkillMode;
    [SerializeField] private List<GameObject> _objsAtBrowsingMode;
    [SerializeField] private List<GameObject> _objsAtBattle;
    [SerializeField] private UIGrid _gridList;
    [SerializeField] private UITweener[] _tween;

    private bool _mStarted;
    private bool _mUpdated;
    /// <summary>
    /// Groups in index order: 0 normal, 1 skill, 2 browsing, 3 battle, matching the cases in
    /// SetDescListGroup.
    /// </summary>
    private List<List<GameObject>> _listOfLists = new List<List<GameObject>>();

    void Start()
    {
        _listOfLists.Add(_objsAtNormalMode);
        _listOfLists.Add(_objsAtSkillMode);
        _listOfLists.Add(_objsAtBrowsingMode);
        _listOfLists.Add(_objsAtBattle);

        Managers.Instance.controlChangedAction += OnControlsChanged;
        UpdateInfo();

        _mStarted = true;
    }

    private void OnDestroy()
    {
        Managers.Instance.controlChangedAction -= OnControlsChanged;
    }

    void OnControlsChanged(PlayerInput input)
    {
        _mUpdated = false;
        UpdateInfo();
    }

    void OnEnable()
    {
        // OnEnable runs before Start on first activation; returning early until Start has run
        // keeps UpdateInfo from running before the groups and the event hook are set up.
        if (!_mStarted)
        {
            return;
        }

        if (!_mUpdated)
        {
            UpdateInfo();
        }
    }

    void UpdateInfo()
    {
        _mUpdated = true;

        if (Managers.Instance.IsCurrentDeviceGamepad)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

        _gridList.Reposition();
    }

    public void SetDescListGroup(int nIndex = -1)
    {
        // 모두 비활성화 해보자.
        foreach (var descList in _listOfLists)
        {
            if (descList.Count > 0)
            {
                foreach (var obj in descList)
                    obj.gameObject.SetActive(false);
            }
        }

        // Show/Hide UI Controller Descriptions.
        if (nIndex == -1)
            return;

        switch (nIndex)
        {
            case 0:
                if (_objsAtNormalMode.Count > 0)
                {
                    foreach (var obj in _objsAtNormalMode)
                        obj.gameObject.SetActive(true);
                }
                break;
            case 1:
                if (_objsAtSkillMode.Count > 0)
                {
                    foreach (var obj in _objsAtSkillMode)
                        obj.gameObject.SetActive(true);
                }
                break;
            case 2:
                if (_objsAtBrowsingMode.Count > 0)
                {
                    foreach (var obj in _objsAtBrowsingMode)
                        obj.gameObject.SetActive(true);
                }
                break;
            case 3:
                if (_objsAtBattle.Count > 0)
                {
                    foreach (var obj in _objsAtBattle)
                        obj.gameObject.SetActive(true);
                }
                break;
        }

        _gridList.Reposition();
        PlayTweens();
    }

    public void PlayTweens()
    {
        if (_tween.Length != 0)
        {
            var i = 0;
            for (int cnt = _tween.Length; i < cnt; i++)
            {
                var tw = _tween[i];
                // Each tween restarts from its beginning, so repeated calls replay the animation
                // rather than continue it.
                tw.ResetToBeginning();
                tw.PlayForward();
            }
        }
    }
}
