/*
 * Keeps one key-binding document visible: index 0 for keyboard/mouse, or the controller type used
 * as an index when a gamepad is current. It refreshes on Start, on control change while active,
 * and on enable if a change came while inactive.
 */
using UnityEngine;
using UnityEngine.InputSystem;

// 키 안내 문서 표시.
public class UIKeyBindingDocs : MonoBehaviour
{
    [SerializeField] private GameObject[] _objDocuments;

    private bool _mUpdated = false;

    private bool _useCompose = false;

    private void Start()
    {
        Managers.Instance.controlChangedAction += OnControlsChanged;

        UpdateDocument();
    }

    private void OnDestroy()
    {
        Managers.Instance.controlChangedAction -= OnControlsChanged;
    }

    private void OnControlsChanged(PlayerInput input)
    {
        // While the object is inactive the flag stays false, so the next OnEnable catches up.
        _mUpdated = false;

        if(gameObject.activeSelf == true)
            UpdateDocument();
    }

    private void OnEnable()
    {
        if (_mUpdated == false)
            UpdateDocument();
    }

    private void UpdateDocument()
    {
        _mUpdated = true;

        int type = 0;
        if (Managers.Instance.IsCurrentDeviceGamepad == true && Gamepad.current != null)
            type = (int)DIInputKey.GetControllerType();

        // A controller type past the end of _objDocuments leaves the shown document as it is. For
        // example, with 3 documents and type 3, nothing changes.
        if (type < _objDocuments.Length)
        {
            for (int i = 0; i < _objDocuments.Length; ++i)
            {
                if (type == i)
                    _objDocuments[i].SetActive(true);
                else
                    _objDocuments[i].SetActive(false);
            }
        }
    }
}
