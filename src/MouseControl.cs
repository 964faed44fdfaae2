using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The game's pointer: which cursor shape is shown, and a cursor transform that holds the
/// pointer's screen position. The pointer follows the mouse, or a snap target while one is set, or
/// stays where it was put while the gamepad cursor is shown.
/// </summary>
public class MouseControl : MonoBehaviour
{
    private static MouseControl _instance;
    public static MouseControl Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first access from a Resources prefab, like ViewLoader, and kept across
                // scene loads.
                GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Common/MouseControl");
                GameObject go = prefab != null ? Instantiate(prefab) : new GameObject();
                go.name = "~MouseControl";

                _instance = go.GetComponent<MouseControl>();
                if (_instance == null)
                    _instance = go.AddComponent<MouseControl>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Its position is the pointer's screen position, which UICamera.Raycast takes.
    /// </summary>
    public Transform transCursor;

    [SerializeField] private UISprite _cursorSprite;
    [SerializeField] private string _cursorSpritePrefix = "cursor_";

    private MouseCursorType _curCursorType = MouseCursorType.Default;
    // The shape to go back to when loading finishes.
    private MouseCursorType _cursorTypeBeforeLoading = MouseCursorType.Default;
    private bool _isLoading;

    private Transform _snapTarget;
    private bool _isPadCursorShown;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);

        if (transCursor == null)
        {
            GameObject cursorObj = new GameObject("Cursor");
            cursorObj.transform.SetParent(transform);
            transCursor = cursorObj.transform;
        }
    }

    void LateUpdate()
    {
        if (transCursor == null)
            return;

        if (_snapTarget != null && Camera.main != null)
        {
            // The snapped target's world position is turned into screen pixels.
            Vector3 viewport = Camera.main.WorldToViewportPoint(_snapTarget.position);
            transCursor.position = new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, 0f);
        }
        else if (!_isPadCursorShown && Mouse.current != null)
        {
            Vector2 mousePos = Mouse.current.position.ReadValue();
            transCursor.position = new Vector3(mousePos.x, mousePos.y, 0f);
        }
    }

    /// <summary>
    /// Each view starts with the default cursor, no snap target and the gamepad cursor hidden.
    /// </summary>
    public void Init(ViewType viewType)
    {
        _snapTarget = null;
        _isLoading = false;
        ApplyShowCursor(false);
        ApplyCursor(MouseCursorType.Default);
    }

    public static void SetCursor(MouseCursorType cursorType)
    {
        Instance.ChangeCursor(cursorType);
    }

    public static void SetToDefault()
    {
        Instance.ChangeCursor(MouseCursorType.Default);
    }

    public static void SetSnapTargetPosition(Transform target)
    {
        Instance._snapTarget = target;
    }

    public static void ClearSnapTarget()
    {
        Instance._snapTarget = null;
    }

    /// <summary>
    /// Drops the snap target and the gamepad cursor and goes back to the default shape.
    /// </summary>
    public static void Clear()
    {
        MouseControl control = Instance;
        control._snapTarget = null;
        control._isLoading = false;
        control.ApplyShowCursor(false);
        control.ApplyCursor(MouseCursorType.Default);
    }

    /// <summary>
    /// Shows or hides the gamepad's on-screen cursor; while shown, the cursor no longer follows
    /// the mouse.
    /// </summary>
    public static void ShowAndHideCursor(bool isShow)
    {
        Instance.ApplyShowCursor(isShow);
    }

    public static void ToCenter()
    {
        MouseControl control = Instance;
        control._snapTarget = null;
        if (control.transCursor != null)
            control.transCursor.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
    }

    /// <summary>
    /// Loading remembers the shape it replaces; FinishLoading puts that shape back. Other shapes
    /// set during loading are kept for after it.
    /// </summary>
    private void ChangeCursor(MouseCursorType cursorType)
    {
        if (cursorType == MouseCursorType.Loading)
        {
            if (!_isLoading)
                _cursorTypeBeforeLoading = _curCursorType;
            _isLoading = true;
            ApplyCursor(MouseCursorType.Loading);
            return;
        }

        if (cursorType == MouseCursorType.FinishLoading)
        {
            if (!_isLoading)
                return;
            _isLoading = false;
            ApplyCursor(_cursorTypeBeforeLoading);
            return;
        }

        if (_isLoading)
        {
            _cursorTypeBeforeLoading = cursorType;
            return;
        }

        ApplyCursor(cursorType);
    }

    private void ApplyCursor(MouseCursorType cursorType)
    {
        _curCursorType = cursorType;
        if (_cursorSprite != null)
            _cursorSprite.spriteName = _cursorSpritePrefix + cursorType.ToString().ToLower();
    }

    private void ApplyShowCursor(bool isShow)
    {
        _isPadCursorShown = isShow;
        if (_cursorSprite != null)
            _cursorSprite.gameObject.SetActive(isShow);
    }
}
