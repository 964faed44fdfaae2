/*
 * Manages the arrival thumbnails, the small UI portraits that mark where characters are about to
 * enter the field. It creates them from a UI prefab under the field layer, finds them by target
 * character, scales them on focus, and despawns them one at a time or all at once. The list it
 * keeps is the only record of live thumbs. Thumbs call back into RemoveThumb from their own
 * LateUpdate once their target is gone or no longer entering, which keeps the list in step with
 * what is on screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using MoreMountains.FeedbacksForThirdParty;
using MoreMountains.Feedbacks;

public class ArrivalCharThumbManager : MonoBehaviour
{
    private static ArrivalCharThumbManager _instance;
    /// <summary>
    /// The instance is looked up in the scene on first access, and again after the cached object is
    /// destroyed, since Unity's null check is then true; it is null if no manager exists in the
    /// scene.
    /// </summary>
    public static ArrivalCharThumbManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ArrivalCharThumbManager>();
            }
            return _instance;
        }
    }

    private List<ArrivalCharacterThumb> _charThumbs = new List<ArrivalCharacterThumb>();    // 캐릭터 섬네일을 저장할 리스트

    /// <summary>
    /// 캐릭터 섬네일을 생성하는 함수
    /// </summary>
    public ArrivalCharacterThumb CreateArrivalCharThumb(CharacterInStage character, Vector3 position)
    {
        // SetCharacter ignores a null character, so such a thumb is still listed but has no
        // target, and its LateUpdate removes it once a camera is cached.
        ArrivalCharacterThumb charThumb = CreateThumb();
        charThumb.SetCharacter(character, position);
        _charThumbs.Add(charThumb);
        return charThumb;
    }

    /// <summary>
    /// 캐릭터 섬네일을 제거하는 함수
    /// </summary>
    /// <param name="thumb">캐릭터 섬네일</param>
    public void RemoveThumb(ArrivalCharacterThumb thumb)
    {
        // The thumb is deactivated and dropped from the list before it goes back to UILoader, so
        // Find can no longer return it.
        thumb.gameObject.SetActive(false);
        _charThumbs.Remove(thumb);
        UILoader.Despawn(thumb.transform);
    }

    /// <summary>
    /// 캐릭터 섬네일을 생성하는 함수
    /// </summary>
    private ArrivalCharacterThumb CreateThumb()
    {
        GameObject prefab = UILoader.SpawnByPath("Prefabs/UI/Common/UICharacterThumbForArrival").gameObject;
        prefab.transform.SetParent(FieldLayer.Instance.transform);
        prefab.transform.localScale = Vector3.one;

        // Turning the spawned object off and on again runs OnDisable and OnEnable, so a reused
        // pooled instance restarts its components.
        prefab.SetActive(false);
        prefab.SetActive(true);

        ArrivalCharacterThumb cz_charThumb = prefab.GetComponent<ArrivalCharacterThumb>();

        // The prefab normally carries the component; it is added here only when missing.
        if (cz_charThumb == null)
        {
            cz_charThumb = prefab.AddComponent<ArrivalCharacterThumb>();
        }

        return cz_charThumb;
    }

    /// <summary>
    /// 모든 캐릭터 섬네일을 제거하는 함수
    /// </summary>
    public void RemoveAllThumbs()
    {
        // Walks backward because RemoveThumb removes each entry from the same list during the
        // loop.
        for (int i = _charThumbs.Count - 1; i >= 0; i--)
        {
            RemoveThumb(_charThumbs[i]);
        }
    }

    /// <summary>
    /// 캐릭터를 찾는 함수
    /// </summary>
    public ArrivalCharacterThumb Find(CharacterInStage target)
    {
        // Returns the first thumb whose target matches, or null when the character has none.
        foreach (ArrivalCharacterThumb thumb in _charThumbs)
        {
            if (thumb.Target == target)
                return thumb;
        }
        return null;
    }

    public void SetThumbFocused(CharacterInStage target, bool isFocus)
    {
        ArrivalCharacterThumb charThumb = Find(target);
        if (charThumb == null)
            return;

        // Focus grows the thumb from 0.6 to 0.8 scale, and unfocus plays the same range in
        // reverse.
        if (isFocus)
            charThumb.ThumbTweenScale(0.6f, 0.8f);
        else
            charThumb.ThumbTweenScale(0.8f, 0.6f);
    }
}
