/*
 * Shows a list of simple events one card at a time in a popup created on first use.
 * ShowSimpleEventPopup stores the list and shows the first item. Each Close advances to the next
 * item, and only the last item really closes the popup. So the close button reads Next until the
 * final card and Confirm on it. Every card plays a positive or negative sound, and positive cards
 * also show an effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SimpleEventPopup : FunctionPopupBase
{
    private static SimpleEventPopup _instance;
    public static SimpleEventPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<SimpleEventPopup>("Prefabs/UI/Popups/SimpleEventPopup", null);
            }
            return _instance;
        }
    }

    [SerializeField]
    private UISimpleEventCardBase _simpleEventCard;

    [SerializeField]
    private UILabel closeText;
    [SerializeField]
    private GameObject closeButton;
    [SerializeField]
    private GameObject vfxPositive;
    [SerializeField]
    private TweenRestartOnEnable cardAppearTween;

    private void Awake()
    {
        this.gameObject.SetActive(false);
    }

    public void InitPopup()
    {
    }

    private List<SimpleEventItem> _refItemsList = new List<SimpleEventItem>();
    private int _currentShowingIndex;

    public void ShowSimpleEventPopup(List<SimpleEventItem> simpleEvents, Action callback = null)
    {
        // An empty list runs the callback right away instead of showing any card.
        if (simpleEvents.Count == 0)
        {
            Debug.Log("(!) Simple Event is null.");
            Close();
            if (callback != null)
                callback();

            return;
        }

        base.Show(callback);
        this._currentShowingIndex = 0;

        _refItemsList = simpleEvents;
        ReflectEventsInfo(simpleEvents[_currentShowingIndex]);
    }

    private void ReflectEventsInfo(SimpleEventItem simpleEvent)
    {
        // hasNext is true when more items follow. With 3 items, indices 0 and 1 show "Next" and
        // index 2 shows "Confirm".
        bool hasNext = _currentShowingIndex == _refItemsList.Count() - 1 ? false : true;
        SwitchCloseButton(!hasNext);
        
        // Hidden here and enabled again by PlayToRefreshUI after 0.2 seconds, so each card
        // reappears rather than changing its text in place.
        _simpleEventCard.gameObject.SetActive(false);
        _simpleEventCard.SetCardInfo(simpleEvent);
        
        if (simpleEvent.IsPositive)
        {
            // Close turns this off again, so the effect doesn't carry over to the next card.
            vfxPositive.gameObject.SetActive(simpleEvent.IsPositive);
            SoundManager.Instance.PlaySoundByName("sfx_se_positive", 0.2f);
        }
        else
        {
            SoundManager.Instance.PlaySoundByName("sfx_se_negative", 0.2f);
        }

        StartCoroutine(PlayToRefreshUI());
    }

    private void SwitchCloseButton(bool isClose)
    {
        if (isClose)
            closeText.text = Localization.Get("STRSYS_UI_COMMON_CONFIRM", true);
        else
            closeText.text = Localization.Get("STRSYS_UI_COMMON_NEXT", true);
    }

    private IEnumerator<WaitForSeconds> PlayToRefreshUI()
    {
        // The close button stays hidden for 1 second in total (0.2 + 0.8), so the player can't
        // skip a card before it appears.
        closeButton.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        _simpleEventCard.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        closeButton.SetActive(true);
    }

    public override void Close(Action callback = null)
    {
        if (vfxPositive.gameObject.activeSelf)
            vfxPositive.gameObject.SetActive(false);

        // Example with 3 items: Close at index 0 or 1 shows the next card; at index 2 the popup
        // hides and the base close runs.
        if (_currentShowingIndex != _refItemsList.Count() - 1)
        {
            ShowNextInfo();
        }
        else
        {
            this.gameObject.SetActive(false);
            base.Close();
        }
    }

    public void ShowNextInfo()
    {
        // Keeps the index inside the list when called while the last item is shown.
        if (_currentShowingIndex >= _refItemsList.Count() - 1)
            return;

        this._currentShowingIndex++;
        ReflectEventsInfo(_refItemsList[_currentShowingIndex]);
    }
}
