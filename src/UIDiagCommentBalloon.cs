/*
 * Text balloon for dialogue comments. DrawText fills the text, shows the balloon, hides the
 * continue cursor and sizes the background. OnStop shows the cursor and runs OnStopAction, which
 * the dialogue controller assigns.
 */
using UnityEngine;
using TMPro;
using Febucci.UI;

public class UIDiagCommentBalloon : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _textComment;
    [SerializeField]
    private TextMeshProUGUI _textActorName;
    [SerializeField]
    private UI2DSprite _balloonBg;
    [SerializeField]
    private GameObject _dialogueCursor;

    public System.Action OnStopAction;

    private TypewriterByCharacter _typeWriter;

    void Awake()
    {
        _typeWriter = _textComment.GetComponent<TypewriterByCharacter>();
    }

    public void DrawText(string textComment)
    {
        _textComment.text = textComment;
        gameObject.SetActive(true);
        _dialogueCursor.SetActive(false);
        // The height is the text's preferred height plus 60, so a 120-pixel text makes a 180-pixel
        // background.
        _balloonBg.height = (int)_textComment.preferredHeight + 60; // 프리팹 오류 보정 60
    }

    public void SetActorName(string textActorName)
    {
        _textActorName.text = textActorName;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnStop()
    {
        _dialogueCursor.SetActive(true);
        OnStopAction?.Invoke();
    }
}
