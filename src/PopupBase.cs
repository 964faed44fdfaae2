/*
 * Keeps a static stack of open popups, of which only the newest is active. Show hides every open
 * popup and instantiates the new one under the popup layer. It then pushes the popup, turns on
 * blur, and enables its Cancel key after a 0.2 second delay. Closing pops the popup and
 * reactivates the one beneath it with the same delay, or turns blur off when none remain. It then
 * runs the close callback with the result and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBase : MonoBehaviour
{
    private static List<PopupBase> _popups = new List<PopupBase>();
    public static List<PopupBase> Popups { get { return _popups; } }

    protected PopupBase _lastPopup;
    public static PopupBase LastPopup
    {
        get
        {
            if (_popups.Count <= 0)
                return null;

            return _popups[_popups.Count - 1];
        }
    }

    protected PopupCloseCallback _closeCallback;

    public static T Show<T>(string path, PopupCloseCallback closeCallback) where T : PopupBase
    {
        // Saved so the hovered UI object can be restored once the last popup closes; the prefab
        // overload doesn't update it.
        lastHoverdObj = UICamera.hoveredObject;

        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
            return null;

        return Show<T>(prefab, closeCallback);
    }

    public static T Show<T>(GameObject prefab, PopupCloseCallback closeCallback) where T : PopupBase
    {
        // Entries can be destroyed objects, which compare equal to null in Unity, so they are
        // skipped.
        foreach (PopupBase popup in _popups)
        {
            if (popup == null)
                continue;

            popup.gameObject.SetActive(false);
        }

        GameObject obj = GameObject.Instantiate(prefab);

        T popupComponent = obj.GetComponent<T>();
        obj.transform.SetParent(PopupLayer.Instance.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1, 1, 1);
        popupComponent._closeCallback = closeCallback;
        _popups.Add(popupComponent);

        if (PostProcessingController.Instance != null)
            PostProcessingController.Instance.TurnOnBlur(0.8f);

        popupComponent.StartCoroutine(popupComponent.SetActiveAfterDelay(0.2f));
        
        return popupComponent;
    }

    public static void CleanUpNeedlessPopups()
    {
        // Walks backwards because Close removes the popup from the list; each Close also
        // reactivates the popup below, which the next step then closes.
        for (int i = _popups.Count - 1; i >= 0; i--)
        {
            if (_popups[i] == null)
            {
                _popups.RemoveAt(i);
                continue;
            }
            _popups[i].Close();
        }
    }

    private IEnumerator SetActiveAfterDelay(float delayTime)
    {
        // Update ignores the Cancel key until the delay passes, so key presses in the first 0.2
        // seconds after showing or reactivating have no effect.
        IsActive = false;
        yield return new WaitForSeconds(delayTime);
        IsActive = true;
    }

    private void Update()
    {
        if (IsActive == false)
            return;

        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").WasPressedThisFrame())
        {
            Cancel();
        }
    }

    public bool IsActive = false;

    public virtual void Ok()
    {
        Close_Internal(PopupResultType.Ok);
    }

    public virtual void Cancel()
    {
        Close_Internal(PopupResultType.Cancel);
    }

    public virtual void Yes()
    {
        Close_Internal(PopupResultType.Yes);
    }

    public virtual void No()
    {
        Close_Internal(PopupResultType.No);
    }

    public virtual void Close()
    {
        Close_Internal(PopupResultType.Close);
    }

    private static UnityEngine.GameObject lastHoverdObj;
    private void Close_Internal(PopupResultType result)
    {
        // Removing first makes LastPopup return the popup beneath this one.
        _popups.Remove(this);
        PopupBase lastPopup = LastPopup;
        if (lastPopup != null)
        {
            lastPopup.gameObject.SetActive(true);
            lastPopup.StartCoroutine(lastPopup.SetActiveAfterDelay(0.2f));
        }
        else
        {
            if (PostProcessingController.Instance != null)
                PostProcessingController.Instance.TurnOffBlur(false);
        }
        // Runs before the object is deactivated and destroyed, so the callback can still read this
        // popup's fields.
        _closeCallback?.Invoke(result);

        gameObject.SetActive(false);

        // Hover goes back to the object saved by Show only once the stack is empty.
        if (lastPopup == null && lastHoverdObj != null)
        {
            UICamera.hoveredObject = lastHoverdObj;
        }
        Destroy(gameObject);
    }
}
