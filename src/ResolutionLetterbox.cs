/*
 * A persistent singleton that checks the screen size every frame. When the size changes, it
 * compares the screen aspect with the 2560x1440 design aspect, sizes and places two sprite bars,
 * and sets the main camera viewport. IsWider reports which way the screen differs from the design.
 */
using UnityEngine;

public class ResolutionLetterbox : MonoBehaviour
{
    public static ResolutionLetterbox Instance;
    int lcdWidth;
    int lcdHeight;
    int devWidth = 2560;
    int devHeight = 1440;
    [SerializeField] private SpriteRenderer top;
    [SerializeField] private SpriteRenderer bottom;

    private bool _isWider;

    private void Awake()
    {
        // A second instance destroys itself, so the first one survives scene loads.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 화면이 디자인보다 넓으면 true를 반환합니다.
    /// </summary>
    public bool IsWider
    {
        get { return _isWider; }
    }

    void Update()
    {
        Resize();
    }

    void Resize()
    {
        // The bars are only recomputed when the size changes. The cached size starts at 0, so the
        // first Update always lays them out.
        if (lcdWidth != Screen.width || lcdHeight != Screen.height)
        {
            lcdWidth = Screen.width;
            lcdHeight = Screen.height;
            ShowLetterbox(lcdWidth, lcdHeight);
        }
    }
    void ShowLetterbox(int width, int height)
    {
        Rect r;
        float devAspect = (float)devWidth / devHeight;
        float lcdAspect = (float)width / height;
        // Wider example: on a 2400x1080 screen the aspect is 2.222 and sz is 1.778 / 2.222 = 0.8,
        // so r = (2.022, 0, 0.4, 2). The bars are placed at x = -2.022 and x = +2.022, on the left
        // and right sides.
        if (devAspect < lcdAspect)
        {
            _isWider = true;
            float sz = devAspect / lcdAspect;
            r = new Rect(lcdAspect - (1 - sz), 0, (1 - sz) * 2, 2);
            ClipScreen(lcdWidth, lcdHeight);
        }
        else
        {
            // Taller example: on a 1920x1440 screen the aspect is 1.333 and sz = 0.75, so r = (0,
            // 0.875, 6, 0.25). The bars are placed above and below at y = ±0.875.
            _isWider = false;
            float sz = lcdAspect / devAspect;
            r = new Rect(0, sz + (1 - sz) / 2, 6, 1 - sz);
            ClipScreen(lcdWidth, lcdHeight);
        }
        top.size = new Vector2(r.width, r.height);
        top.transform.localPosition = new Vector3(-r.x, r.y, 0);
        bottom.size = new Vector2(r.width, r.height);
        bottom.transform.localPosition = new Vector3(r.x, -r.y, 0);

    }
    void ClipScreen(int width, int height)
    {
        float devAspect = (float)devWidth / devHeight;
        float lcdAspect = (float)width / height;
        float scale = devAspect / lcdAspect;

        // Both cases anchor the viewport at the origin. The width is set to the design aspect when
        // the screen is wider, and the height to the screen aspect otherwise.
        if (devAspect < lcdAspect)
        {
            Camera.main.rect = new Rect(0, 0, devAspect, 1);
        }
        else
        {
            Camera.main.rect = new Rect(0, 0, 1, lcdAspect);
        }
        Debug.LogFormat(string.Format(
         "devSize({0}, {1}) lcdSize({2}, {3})", devWidth, devHeight,
         width, height));
    }
}
