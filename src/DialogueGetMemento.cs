/*
 * Shows a popup for a memento record looked up by id. It fills the name, description, a
 * type-specific extra line and an illustration, then runs an intro during which _isAnimating is
 * set and the next arrow is hidden for 1.5 seconds. _isAnimating is the shared guard: while it is
 * set, Interact ignores input and FadeOutAndHide returns without fading. FadeOutAndHide fades the
 * illustration and panel together, then hides the popup and invokes the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.U2D;

public class DialogueGetMemento : MonoBehaviour
{
    [SerializeField]
    private UIPanel _popupPanel;
    [SerializeField]
    private SpriteRenderer _colIllustSprite;
    [SerializeField]
    private SpriteAtlas _atlasCollection;
    [SerializeField]
    UILabel _textName = null;
    [SerializeField]
    UILabel _textDescription = null;
    [SerializeField]
    private UICharacterThumb _charThumb;
    [SerializeField]
    private UILabel _labelItemExtraDesc;
    [SerializeField]
    private GameObject _arrowNext;

    private bool _isAnimating;
    public bool IsAnimating => _isAnimating;

    public void SetMementoInfo(int refUID)
    {
        var memento = TableDataManager.Instance.FindMementoData(refUID);
        _textName.text = Localization.Get(memento.strName);
        _textDescription.text = Localization.Get(memento.strDesc);
        // For CHAP, extraData is a chapter number; "3" gives "#3 " plus the localized chapter
        // name. int.Parse throws if the value is not numeric. Types other than CHAP and ADV leave
        // the extra label and thumbnail as they were.
        if (memento.mementoType == MementoType.CHAP)
        {
            var chapterKey = TableDataManager.Instance.GetStrKey_Chapter( int.Parse(memento.extraData) );
            _labelItemExtraDesc.text = "#" + memento.extraData + " " + Localization.Get(chapterKey);
            _charThumb.gameObject.SetActive(false);
        }
        else if (memento.mementoType == MementoType.ADV)
        {
            var character = TableDataManager.Instance.FindCharacterData(memento.extraData);
            _labelItemExtraDesc.text = string.Format(Localization.Get(memento.GetStrTitleByAdv), Localization.Get(character.StrName));
            _charThumb.gameObject.SetActive(true);
            _charThumb.SetCharacterThumbnailByUName(memento.extraData);
        }

        _colIllustSprite.sprite = _atlasCollection.GetSprite(memento.imgFileName);
        // Both alphas are reset because FadeOutAndHide leaves them at 0; without this a reused
        // popup would stay invisible.
        Color illustColor = _colIllustSprite.color;
        illustColor.a = 1f;
        _colIllustSprite.color = illustColor;
        _popupPanel.alpha = 1f;

        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);
        StartCoroutine(PlayInitialize());
    }

    public void Interact()
    {
        if(_isAnimating)
        {
            return;
        }

        DialoguePortraitPopup.Instance.Interact();
    }

    private IEnumerator PlayInitialize()
    {
        _arrowNext.SetActive(false);

        _isAnimating = true;

        yield return new WaitForSeconds(1.5f);

        _arrowNext.SetActive(true);

        _isAnimating = false;
    }

    public void FadeOutAndHide(float transitionTime, Action callback)
    {
        // A call made during the intro or during another fade is dropped, and its callback is
        // never invoked.
        if (_isAnimating)
        {
            return;
        }

        _isAnimating = true;

        LTDescr fadeTween = LeanTween.alpha(_colIllustSprite.gameObject, 0f, transitionTime);
        // LeanTween animates only the sprite's alpha; this update handler copies each value to the
        // panel so both fade in step.
        fadeTween.setOnUpdate((float alpha) =>
        {
            _popupPanel.alpha = alpha;
        });
        fadeTween.setOnComplete(() =>
        {
            Hide();
            // The flag is cleared only on completion, so input stays blocked for the whole fade.
            _isAnimating = false;
            callback?.Invoke();
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
