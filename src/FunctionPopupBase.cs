/*
 * Base class for function popups, which share a static list of open popups that raises
 * OnListChange whenever it changes. CreateWindow hides every popup in the list, then instantiates
 * a prefab under the popup layer at zero position and unit scale. Show and ShowWithoutBlur add the
 * popup to the list unless one with the same object name is already there, then activate it. Show
 * also stores a close callback and turns on the blur when a post-processing controller exists.
 * Close runs the given callback and then the stored one, hides the popup, removes it from the list
 * and turns off the blur.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class FunctionPopupBase : MonoBehaviour
{
    /// <summary>
    /// Ordered by first Show, so LastPopup returns the most recently added popup that is still
    /// listed.
    /// </summary>
    private static List<FunctionPopupBase> _popups = new List<FunctionPopupBase>();
    public delegate void ListChange();
    public static event ListChange OnListChange;

    public static List<FunctionPopupBase> Popups => _popups;

    public FunctionPopupBase LastPopup
    {
        get
        {
            if (_popups.Count <= 0)
            {
                return null;
            }
            return _popups[_popups.Count - 1];
        }
    }

    public bool IsOpened
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    System.Action _closeCallback = null;

    /// <summary>
    /// Returns null when no prefab exists at the path.
    /// </summary>
    public static T CreateWindow<T>(string path, System.Action closeCallback = null) where T : FunctionPopupBase
    {
        GameObject prefab = Resources.Load<GameObject>(path);

        if (prefab == null)
            return null;

        return CreateWindow<T>(prefab, closeCallback);
    }

    /// <summary>
    /// Listed popups are deactivated but stay in the list. The stored callback is replaced by the
    /// argument of a later Show call.
    /// </summary>
    public static T CreateWindow<T>(GameObject prefab, System.Action closeCallback) where T : FunctionPopupBase
    {
        foreach (var item in _popups)
        {
            if (item == null) continue;
            item.gameObject.SetActive(false);
        }

        GameObject obj = GameObject.Instantiate(prefab);
        var result = obj.GetComponent<T>();
        obj.transform.SetParent(PopupLayer.Instance.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        result._closeCallback = closeCallback;
        return result;
    }

    /// <summary>
    /// Walks backward because each Close removes its popup from the list; destroyed entries, which
    /// compare equal to null, are removed directly.
    /// </summary>
    public static void CleanUpNeedlessPopups()
    {
        for (int i = _popups.Count - 1; i >= 0; --i)
        {
            if (_popups[i] == null)
            {
                _popups.RemoveAt(i);
                continue;
            }
            _popups[i].Close();
        }
    }

    public virtual void Show(System.Action callback = null)
    {
        bool exist = false;

        // Entries match by object name, so a second popup with the same name is not added again.
        foreach (var popup in _popups)
        {
            if (popup != null && this.name == popup.name)
            {
                exist = true;
            }
        }

        if (!exist)
        {
            _popups.Add(this);
        }

        OnListChange?.Invoke();

        gameObject.SetActive(true);
        _closeCallback = callback;
        if (PostProcessingController.Instance != null)
            PostProcessingController.Instance.TurnOnBlur();
    }
    
    
    public virtual void ShowWithoutBlur(System.Action callback = null)
    {

        
        bool exist = false;

        foreach (var popup in _popups)
        {
            if (popup != null && this.name == popup.name)
            {
                exist = true;
            }
        }

        if (!exist)
        {
            _popups.Add(this);
        }

        OnListChange?.Invoke();

        gameObject.SetActive(true);
    }

    public virtual void Close(System.Action callback = null)
    {
        callback?.Invoke();
        DoCallback();
        if (PostProcessingController.Instance != null)
            PostProcessingController.Instance.TurnOffBlur();
    }

    /// <summary>
    /// The stored callback is cleared after it runs, so it fires at most once per Show.
    /// </summary>
    private void DoCallback()
    {
        _closeCallback?.Invoke();
        _closeCallback = null;
        gameObject.SetActive(false);

        _popups.Remove(this);

        OnListChange?.Invoke();
    }
}
