/*
 * Spawns log-style balloons under StageView's NextSpawnInfo, stacked per camp. Seaside entries sit
 * on the left and tween in from -240; other camps sit on the right and tween in from 240. Two
 * static lists count the live balloons per camp, and each new balloon is placed 52 units higher
 * per balloon already counted. OnFinished removes a balloon from its camp list and despawns it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonTalkBalloonLog : UIMecanimEffect
{
    public UILabel labelText;
    public UISprite bgImg;

    public UICharacterThumb characterThumb;
    public TweenPosition tweenPosition;
    
    private CharacterInStage _refCharacter;
    public CharacterInStage RefCharacter => _refCharacter;
    private static List<CommonTalkBalloonLog> _balloonSeas = new List<CommonTalkBalloonLog>();
    private static List<CommonTalkBalloonLog> _balloonMous = new List<CommonTalkBalloonLog>();
    
    private void Awake()
    {
    }

    public static void Show(string descText, CharacterInStage character)
    {
        var prefab = UILoader.SpawnByPath("Prefabs/UI/ToolTips/CommonTalkBalloonLog");

        if (prefab == null)
            return;

        prefab.SetParent(StageView.Instance.NextSpawnInfo.transform);
        prefab.transform.localScale = Vector3.one;
        CommonTalkBalloonLog instanceObj = prefab.GetComponent<CommonTalkBalloonLog>();
        
        // SetContents runs before the list add, so GetPosition counts without this balloon: the
        // first seaside balloon sits at y -800 and the second at -748.
        instanceObj.SetContents(descText, character);

        if (character.Camp == CampType.SEASIDE)
        {
            _balloonSeas.Add(instanceObj);
        }
        else
        {
            _balloonMous.Add(instanceObj);
        }
    }

    private void SetContents(string descText, CharacterInStage character)
    {
        _refCharacter = character;

        // The tween start depends on camp, and ResetToBeginning rewinds it before PlayForward
        // starts it again below.
        Vector3 from = _refCharacter.Camp == CampType.SEASIDE ? new Vector3(-240, 0, 0) : new Vector3(240, 0, 0);

        tweenPosition.from = from;
        tweenPosition.ResetToBeginning();

        transform.localPosition = GetPosition();
        bgImg.gameObject.SetActive(true);

        descText = descText.Replace("\\n", "\n");
        
        if (labelText != null)
        {
            // Seaside text is left-pivoted 32 units right of centre; other camps are right-pivoted
            // 32 units left.
            labelText.pivot = character.Camp == CampType.SEASIDE ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
            labelText.transform.localPosition = character.Camp == CampType.SEASIDE ? new Vector3(32,0,0) : new Vector3(-32,0,0);
            labelText.text = descText;
        }
        characterThumb.SetCharacterThumbnail(character);
        
        gameObject.SetActive(true);
        tweenPosition.PlayForward();
    }

    private Vector3 GetPosition()
    {
        // x : align left is -1020, align right is 980 / y : -800 ~ +256
        float posX = _refCharacter.Camp == CampType.SEASIDE ? -1020 : 980;
        
        if (_refCharacter.Camp == CampType.SEASIDE)
        {
            return new Vector3(posX, -800 + 52 * _balloonSeas.Count, 0);
        }
        else
        {
            return new Vector3(posX, -800 + 52 * _balloonMous.Count, 0);
        }
    }

    /// <summary>
    /// Must run while _refCharacter is still set, since its camp picks the list to remove from. It
    /// is cleared afterwards.
    /// </summary>
    public override void OnFinished()
    {
        bgImg.gameObject.SetActive(false);

        if (_refCharacter.Camp == CampType.SEASIDE)
        {
            _balloonSeas.Remove(this);
        }
        else
        {
            _balloonMous.Remove(this);
        }

        _refCharacter = null;
        UILoader.Despawn(transform);
    }
}
