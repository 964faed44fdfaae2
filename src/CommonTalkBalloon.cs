/*
 * Spawns a speech balloon that follows a character's on-screen position in the UI layer, with at
 * most one balloon per character. A static list tracks live balloons. Show finishes any balloon
 * already attached to the same character before spawning the new one, and OnFinished removes it
 * from the list and despawns it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonTalkBalloon : UIMecanimEffect
{
    public UILabel labelText;
    public UISprite bgImg;

    private string defaultTextColor;
    /// <summary>
    /// Every live balloon; entries are added in Show and removed only in OnFinished.
    /// </summary>
    private static List<CommonTalkBalloon> _balloons = new List<CommonTalkBalloon>();

    /// <summary>
    /// Background height at Awake. Growth beyond it lifts the balloon in GetPosition.
    /// </summary>
    private int _defaultHeight;

    public CharacterInStage _refCharacter;

    public CharacterInStage RefCharacter => _refCharacter;

    private void Awake()
    {
        _defaultHeight = bgImg.height;
    }

    public static void Show(string descText, CharacterInStage character)
    {
        var find = _balloons.Find(x => x._refCharacter == character);

        if (find != null)
        {
            find.OnFinished();
        }
        
        var instanceObj = UILoader.SpawnByPath("Prefabs/UI/ToolTips/CommonTalkBalloon");

        if (instanceObj == null)
            return;

        instanceObj.SetParent(ViewLayer.Instance.transform);
        instanceObj.localScale = Vector3.zero;

        var instanceComponent = instanceObj.GetComponent<CommonTalkBalloon>();
        _balloons.Add(instanceComponent);
        instanceComponent.SetContents(descText, character);
    }

    private void SetContents(string descText, CharacterInStage character)
    {
        transform.position = GetPosition();
        bgImg.gameObject.SetActive(true);

        descText = descText.Replace("\\n", "\n");
        if (labelText != null)
        {
            labelText.text = descText;
        }

        gameObject.SetActive(true);
        _refCharacter = character;
    }

    /// <summary>
    /// Follows the character each physics step and clamps local Y to -440..560.
    /// </summary>
    private void FixedUpdate()
    {
        if (_refCharacter == null || Camera.main == null)
            return;
            
        transform.position = GetPosition();

        // 생기는 오브젝트가 최대 가질 수 있는 높이와 최소로 가질 수 있는 높이를 설정한다.
        if (transform.localPosition.y > 560f)
            transform.localPosition = new Vector3(transform.localPosition.x, 560f, 0);
        else if (transform.localPosition.y < -440)
            transform.localPosition = new Vector3(transform.localPosition.x, -440, 0);
    }

    /// <summary>
    /// Maps the character's world position through the main camera's viewport into the UI camera's
    /// world space. It then lifts the result by 0.05 plus 0.0008 per unit of extra background
    /// height, so 50 extra gives 0.09.
    /// </summary>
    private Vector3 GetPosition()
    {
        if (!_refCharacter || !Camera.main)
            return Vector3.zero;
            
        float offsetY = (bgImg.height - _defaultHeight) * 0.0008f;

        // Main Camera's world position to UI Camera's screen position
        var screenPos = Camera.main.WorldToViewportPoint(_refCharacter.transform.position);
        var uiTransform = UICamera.mainCamera.ViewportToWorldPoint(screenPos);

        return uiTransform + new Vector3(0, 0.05f + offsetY, 0);
    }

    public override void OnFinished()
    {
        bgImg.gameObject.SetActive(false);
        _balloons.Remove(this);
        _refCharacter = null;
        UILoader.Despawn(transform);
    }

}
