/*
 * Lazily creates a goal-info popup from its prefab, plays its position tween from the start on
 * each Show, and lets the UI Cancel input action close it. Show subscribes the cancel handler and
 * Close removes it, so each Show is meant to be paired with a Close.
 */
using System;

using UnityEngine;

public class MGoalInfoPopup : FunctionPopupBase
{
  /// <summary>
  /// Cached popup, created on first access of Instance through CreateWindow with the prefab path.
  /// </summary>
  private static MGoalInfoPopup _instance;

  [SerializeField] UIMGoalPopupBase _mGoalPopupBase;

  System.Action _callbackClose;
  /// <summary>
  /// True only while Close runs, so a Close reached again from inside it (for instance from the
  /// close callback) returns at once.
  /// </summary>
  bool _isAnimatingToClose;

  public static MGoalInfoPopup Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = CreateWindow<MGoalInfoPopup>("Prefabs/UI/Popups/MGoalInfoPopup");
      } //if : 인스턴싱 필요

      return _instance;
    } //getter : instance
  } //getter : instance

  public void InitPopup()
  {
    gameObject.SetActive(false);
  }

  public override void Show(Action callbackClose = null)
  {
    // Kept so Close can invoke it after the base popup has closed.
    _callbackClose = callbackClose;
    _mGoalPopupBase.Init();

    base.Show();

    TweenPosition tweenPosition = _mGoalPopupBase.GetComponent<TweenPosition>();
    if (tweenPosition != null)
    {
      // Resetting first makes the tween replay from its start on every Show, even after an earlier
      // run finished.
      tweenPosition.ResetToBeginning();
      tweenPosition.PlayForward();
    } //if : tween 에니메이션 존재

    Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
    SoundManager.Instance.PlaySoundByName("sfx_window_open");
  }

  public override void Close(System.Action callback = null)
  {
    if (_isAnimatingToClose == true)
      return;

    Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;

    _isAnimatingToClose = true;
    base.Close();
    _callbackClose?.Invoke();

    _isAnimatingToClose = false;
  } //func : close

  void OnCancel(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
    Close();
  }
}
