/*
 * Invokes the inspector-assigned UnityEvent each time the UIWidget on this object raises onChange,
 * with the handler hooked up once in Awake.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(UIWidget))]
public class UIExecuteOnUpdate : MonoBehaviour
{
    [SerializeField]
    private UnityEvent eventOnUpdate;

    private UIWidget mWidget;

    void Awake()
    {
        mWidget = GetComponent<UIWidget>();

        if (mWidget != null)
            mWidget.onChange += ExecuteOnUpdate;
    }

    public void ExecuteOnUpdate()
    {
        eventOnUpdate?.Invoke();
    }
}
