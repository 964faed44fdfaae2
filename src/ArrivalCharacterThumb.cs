/*
 * A character thumbnail that floats over the UI at the point matching a character's arrival tile
 * in the field. Each LateUpdate maps the stored world position through the main camera's viewport
 * into the UI camera's world space. It asks the manager to remove it once the target is null, not
 * ready to enter, or already staying.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;
using TMPro;
using MoreMountains.FeedbacksForThirdParty;
using MoreMountains.Feedbacks;

public class ArrivalCharacterThumb : CharacterThumbnail
{
    public UISprite arrow;                  // 진입 위치를 가리키는 화살표 이미지
    private CharacterInStage _target;       // 대상 캐릭터
    private Vector3 _targetArrivalPosition; // 대상의 진입 위치
    private Camera _camera;
    public TweenScale tween;
    
    public CharacterInStage Target => _target;

    private void Start()
    {
        // LateUpdate does nothing until this camera is cached, so a missing main camera leaves the
        // thumb frozen.
        _camera = Camera.main; // 메인 카메라 가져오기
        if (_camera == null)
        {
            Debug.LogError("UI Main Camera is null");
        }
    }

    public void SetCharacter(CharacterInStage character, Vector3 position)
    {
        if(character != null)
        {
            SetCharacterThumbnail(character);
            // The arrow takes the character's grade color.
            arrow.color = DICommonResourceNames.GetUnitGradeColor(character.Grade, false);
            _target = character;
            _targetArrivalPosition = position;
        }
    }

    public void SetPosition(Vector3 position)
    {
        _targetArrivalPosition = position;
        // Moving to a new tile replays a pop-in from 0.1 to the resting 0.6 scale.
        ThumbTweenScale(0.1f, 0.6f);
    }


    private void LateUpdate()
    {
        if (_camera == null)
            return;
        
        // Returning right after removal stops a despawned thumb from being positioned.
        if (_target == null || _target.ReadyToEnter ==  false || _target.State == CharStateInStage.Staying)
        {
            ArrivalCharThumbManager.Instance.RemoveThumb(this);
            return;
        }

        // For example, a tile at the center of the main camera's view gives viewport (0.5, 0.5),
        // which the UI camera turns back into the matching world point.
        Vector3 fieldPosition = _camera.WorldToViewportPoint(_targetArrivalPosition); 
        fieldPosition = UICamera.mainCamera.ViewportToWorldPoint(fieldPosition);
        transform.position = fieldPosition;
    }

    public void ThumbTweenScale(float from, float to)
    {
        // Only x and y are scaled; z stays at 1.
        tween.from = new Vector3(from, from, 1.0f);
        tween.to = new Vector3(to, to, 1.0f);
        tween.ResetToBeginning();
        tween.PlayForward();
    }
}
