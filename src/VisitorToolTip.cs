/*
 * Shows a visitor tooltip with a name, camp-coloured icons and signed values near a screen point.
 * The Instance getter creates it from a Resources prefab on first use under the popup layer. Show
 * fills and positions it, and Update hides it while the UI AnyKey action is pressed.
 */
using UnityEngine;

public class VisitorToolTip : MonoBehaviour
{
    private static VisitorToolTip _instance;

    public static VisitorToolTip Instance
    {
        get
        {
            if (_instance == null)
            {
                var obj = Instantiate(Resources.Load("Prefabs/UI/ToolTips/VisitorToolTip"),
                    Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.SetParent(PopupLayer.Instance.transform);
                obj.transform.localScale = Vector3.one;
                _instance = obj.GetComponent<VisitorToolTip>();
            }

            return _instance;
        }
    }

    [SerializeField] private UILabel _textName;
    [SerializeField] private UILabel[] _textVars;
    [SerializeField] private UISprite _imgDoubt;
    [SerializeField] private UISprite _imgFame;
    [SerializeField] private UISprite _bgImg;

    public void Show(CharacterInStage visitor, int[] values, Vector3 refPos)
    {
        this._textName.text = visitor.CharName;

        // SEASIDE uses icon index 0; every other camp uses index 1.
        int factionIdx = visitor.Camp == CampType.SEASIDE ? 0 : 1;
        _imgDoubt.spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[factionIdx];
        _imgFame.spriteName = DICommonResourceNames.SpriteName_FameIcon_Color[factionIdx];
        
        // values needs at least as many entries as there are labels; each one is formatted through
        // TextEffect.AddPlusSign.
        for (int i = 0; i < _textVars.Length; ++i)
        {
            _textVars[i].text = TextEffect.AddPlusSign(values[i]);
        }

        this.gameObject.SetActive(true);
        this.gameObject.transform.localPosition = CalculateTooltipPosition(refPos);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").IsPressed())
        {
            Hide();
        }
    }

    private Vector3 CalculateTooltipPosition(Vector3 refPos)
    {
        Vector3 calcPos;
        float offsetX = 0f;
        float offsetY = -32f;
        // The edge is a fixed half width of 1280, not read from the UI root.
        const int rootPosX = 1280;
        int bgW = _bgImg.width;
        int bgH = _bgImg.height;
        
        var tooltipInRootPos = this.transform.InverseTransformVector(refPos);
        // With bgW 400 and x 1000, 1000 + 400 > 1280, so offsetX is -400 / 4 = -100; integer
        // division gives the same for a width of 402.
        if ((tooltipInRootPos.x + bgW) > rootPosX)
        {
            offsetX = -bgW / 4;
        }
        else if ((tooltipInRootPos.x - bgW) < -rootPosX)
        {
            offsetX = bgW / 4;
        }

        // Below y 200 the tooltip sits bgH + 32 above the point instead of 32 below it.
        if (tooltipInRootPos.y < 200f)
        {
            offsetY = bgH + 32f;
        }

        calcPos = new Vector3(tooltipInRootPos.x + offsetX, tooltipInRootPos.y + offsetY, 0);

        return calcPos;
    }
}
