/*
 * Shows a single text tooltip near a point, sizing its background to the TMP text and placing
 * itself each time that text is about to render. Show sets the text and reference point and then
 * activates the object. OnEnable hooks OnPreRenderText, which resizes the background and then
 * calls CalculateTooltipPosition, so placement uses the size just computed. A press of the UI
 * AnyKey action hides it.
 */
using TMPro;
using UnityEngine;

public class CommonToolTip : MonoBehaviour
{
    private static CommonToolTip _instance;

    public TMP_Text nameLabel;
    public UISprite bgImg;

    private string defaultTextColor;

    /// <summary>
    /// Created from the Resources prefab under PopupLayer on first access, then cached.
    /// </summary>
    public static CommonToolTip Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject instanceObj = Instantiate(Resources.Load("Prefabs/UI/ToolTips/CommonToolTip"), Vector3.zero, Quaternion.identity) as GameObject;

                instanceObj.transform.SetParent(PopupLayer.Instance.transform);
                instanceObj.transform.localScale = Vector3.one;
                _instance = instanceObj.GetComponent<CommonToolTip>();
            }
            return _instance;
        }
    }

    private Vector3 _refPos;

    private void Awake()
    {
    }

    public void Show(string descText, Vector3 refPos)
    {
        // Literal backslash-n sequences become real line breaks.
        descText = descText.Replace("\\n", "\n");
        if (nameLabel != null)
        {
            nameLabel.text = descText;
        }

        _refPos = refPos;
        gameObject.SetActive(true);
    }
    
    public void Show(string titleText, string descText, Vector3 refPos)
    {
        descText = descText.Replace("\\n", "\n");
        if (nameLabel != null)
        {
            // The title is wrapped in size-36 rich text coloured UIColor.Brown100. The description
            // follows on a new line only when non-empty, and the combined string goes through
            // UITextReplacer.
            string newText = "<size=36><color=#" + ColorUtility.ToHtmlStringRGB(UIColor.Brown100) + ">" + titleText + "</color></size>";
            newText += descText != "" ? "\n" + descText : "";
            nameLabel.text = UITextReplacer.ReplaceToRichText(newText);

        }
        
        _refPos = refPos;
        gameObject.SetActive(true);
    }

    private void OnPreRenderText(TMP_TextInfo textInfo)
    {
        if (textInfo == null)
            return;
        
        // When the label is taller than its text, the text is top-centred and the background
        // follows the preferred width plus 40. Otherwise the background spans the label width plus
        // 40 and the text aligns top-left.
        if (nameLabel.rectTransform.sizeDelta.y > nameLabel.preferredHeight)
        {
            bgImg.width = (int) nameLabel.preferredWidth + 40;

            nameLabel.alignment = TextAlignmentOptions.Top;
        }
        else
        {
            bgImg.width = (int)nameLabel.rectTransform.sizeDelta.x + 40;
            
            nameLabel.alignment = TextAlignmentOptions.TopLeft;
        }

        bgImg.height = (int) nameLabel.preferredHeight + 36;
        gameObject.transform.localPosition = CalculateTooltipPosition(_refPos);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        nameLabel.OnPreRenderText += OnPreRenderText;
    }

    private void OnDisable()
    {
        nameLabel.OnPreRenderText -= OnPreRenderText;
    }

    /// <summary>
    /// Polls the UI AnyKey action each physics step and hides the tooltip when it was pressed.
    /// </summary>
    private void FixedUpdate()
    {
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").WasPressedThisFrame())
        {
            Hide();
        }
    }

    /// <summary>
    /// InverseTransformVector applies only rotation and scale, not this object's position. If x
    /// plus width exceeds 1280 the tooltip shifts left by half its width less 24; width 400 at x
    /// 1000 gives 824. If x minus width falls below -1280 it shifts right instead. Below y 200 it
    /// moves up by height plus 48 rather than down 48.
    /// </summary>
    private Vector3 CalculateTooltipPosition(Vector3 refPos)
    {
        // Determine position
        Vector3 newPosition;
        float newPositionX = 0f;
        float newPositionY = -48f;
        
        int bgW = bgImg.width;
        int bgH = bgImg.height;

        Vector3 relativePos = transform.InverseTransformVector(refPos);

        if (relativePos.x + bgW > 1280f)
        {
            // 왼쪽에 표시
            newPositionX = -bgW/2 + 24;
        }
        else if (relativePos.x - bgW < -1280f)
        {
            // 오른쪽에 표시
            newPositionX = bgW/2 - 24;
        } 

        if (relativePos.y < 200f)
        {
            // 위에 표시
            newPositionY = bgH + 48f;
        }

        newPosition = new Vector3(relativePos.x + newPositionX, relativePos.y + newPositionY, 0f);

        return newPosition;
    }
}
