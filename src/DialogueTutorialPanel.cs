/*
 * Shows one tutorial page inside a dialogue: a title, a rich-text description and one of three
 * media kinds, which are a sprite from Resources, a Spine skeleton animation or a video clip.
 * SetTutorial hides every media object and starts the loader picked by the type code. Each loader
 * hides the arrow button and raises the loading flag, then restores both after a short fixed wait.
 * While that flag is up, the left and right clicks do nothing, so paging cannot start a second
 * load mid-transition. Paging itself goes through the dialogue portrait popup's Interact, and
 * ClickLeft first rewinds the dialogue node's comment index.
 */
using System;
using System.Collections;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class DialogueTutorialPanel : MonoBehaviour
{
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private TextMeshProUGUI _labelDesc;
    [SerializeField] private SkeletonAnimation _tutorialAnimation;
    [SerializeField] private UI2DSprite _tutorialSprite;
    [SerializeField] private TweenAlpha _loadingImageTween;
    [SerializeField] private RawImage MovieScreen;
    [SerializeField] private VideoPlayer _videoPlayer;
    [SerializeField] private UIButton _btnArrow;
    [SerializeField] private MoreMountains.Feedbacks.MMFeedbacks _refreshFeedback;
    [SerializeField] private MoreMountains.Feedbacks.MMFeedbacks _closeFeedback;

    private Action _callbackClose;
    /// <summary>
    /// Starts at -1 and is written only by ClickLeft.
    /// </summary>
    private int curIndex = -1;
    /// <summary>
    /// Holds the skeleton file loaded last, so SetSpineData reloads data only when the name changes
    /// and consecutive pages from one skeleton only switch animation.
    /// </summary>
    private string _prevSpineFilename;
    /// <summary>
    /// Raised from the start of a loader until its wait ends; it blocks ClickLeft and ClickRight
    /// and is exposed through IsLoading.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// When set, SetButtons leaves the arrow hidden even on re-enable.
    /// </summary>
    private bool _isOnRulebook;

    public bool IsLoading
    {
        get { return _isLoading; }
    }

    /// <summary>
    /// tutoType 0 loads a sprite named animName, 1 loads Spine data from fileName and plays
    /// animName, and 2 loads the video clip named animName. Any other value shows only the text.
    /// fileName is read only for type 1.
    /// </summary>
    public void SetTutorial(int tutoType, string fileName, string animName, string titleText, string descText, bool isRulebook = false)
    {
        _labelTitle.text = titleText;
        _labelDesc.text = UITextReplacer.ReplaceToRichText(descText);

        // Every media object is hidden first so a page never keeps the previous page's media; the
        // chosen loader re-enables its own object.
        _tutorialAnimation.gameObject.SetActive(false);
        _tutorialSprite.gameObject.SetActive(false);
        _videoPlayer.gameObject.SetActive(false);
        _loadingImageTween.gameObject.SetActive(false);

        switch (tutoType)
        {
            case 0:
                StartCoroutine(SetTutorialSprite(animName));
                break;
            case 1:
                StartCoroutine(SetSpineData(fileName, animName));
                break;
            case 2:
                SetVideoData(animName);
                break;
        }

        // Rulebook pages skip the refresh feedback. The flag is stored after the loader starts,
        // but the sprite and Spine loaders and the video coroutine re-enable the arrow only after
        // their waits, when it already holds this call's value.
        if (!isRulebook)
        {
            _refreshFeedback?.PlayFeedbacks();
        }

        _isOnRulebook = isRulebook;
    }


    private IEnumerator SetSpineData(string fileName, string animName)
    {
        SetButtons(false);
        _isLoading = true;

        if (_prevSpineFilename != fileName)
        {
            var newData = SpineLoader.LoadSkeletonDataAssetByName(fileName);
            _tutorialAnimation.skeletonDataAsset = newData;
            _prevSpineFilename = fileName;
        }

        _tutorialAnimation.gameObject.SetActive(true);
        SetTutorialAnim(animName);


        // A 0.1 second pause before the arrow and clicks come back.
        yield return new WaitForSeconds(0.1f);
        SetButtons(true);
        _isLoading = false;
    }

    /// <summary>
    /// Reinitializes the skeleton with the new animation name, then advances it by zero time so the
    /// first pose is applied immediately.
    /// </summary>
    private void SetTutorialAnim(string animName)
    {
        _tutorialAnimation.AnimationName = animName;
        _tutorialAnimation.Initialize(true, false);
        _tutorialAnimation.Update(0f);
    }


    /// <summary>
    /// The clip path is built under Video/webm, so "intro" loads Video/webm/intro. A missing clip
    /// logs an error and restores the arrow and flag at once, leaving the video object hidden.
    /// </summary>
    private void SetVideoData(string fileName)
    {
        SetButtons(false);
        _isLoading = true;

        // The loading image is reset and left visible while the clip prepares; OnVideoPrepare
        // plays its tween forward.
        _loadingImageTween.gameObject.SetActive(true);
        _loadingImageTween.ResetToBeginning();

        string filePath = string.Format("Video/webm/{0}", fileName);
        VideoClip clip = Resources.Load<VideoClip>(filePath);
        if (clip == null)
        {
            Debug.LogError(string.Format("[MovieSceneDirector::Awake]not found movie - {0}", filePath));
            SetButtons(true);
            _isLoading = false;
            return;
        }

        StartCoroutine(ReadyToPlay(clip));
    }

    /// <summary>
    /// The arrow and clicks return after a fixed 0.4 seconds whether or not preparation has
    /// finished; playback itself starts from OnVideoPrepare.
    /// </summary>
    private IEnumerator ReadyToPlay(VideoClip clip)
    {
        _videoPlayer.gameObject.SetActive(true);
        _videoPlayer.clip = clip;
        _videoPlayer.prepareCompleted += OnVideoPrepare;
        _videoPlayer.Prepare();

        yield return new WaitForSeconds(0.4f);

        SetButtons(true);
        _isLoading = false;
    }

    /// <summary>
    /// Starts playback once preparation completes and unsubscribes itself, so each ReadyToPlay
    /// subscription fires for one preparation only.
    /// </summary>
    private void OnVideoPrepare(VideoPlayer vp)
    {
        _loadingImageTween.PlayForward();

        _videoPlayer.Play();
        _videoPlayer.prepareCompleted -= OnVideoPrepare;
    }


    /// <summary>
    /// Loads the image from Images/TutorialImages/&lt;spriteName&gt; and shows it with the loading
    /// tween played forward from the start.
    /// </summary>
    private IEnumerator SetTutorialSprite(string spriteName)
    {
        SetButtons(false);
        _isLoading = true;

        Sprite tutorialSprite = Resources.Load<Sprite>("Images/TutorialImages/" + spriteName);

        if (tutorialSprite == null)
        {
            Debug.Log(spriteName + " doesn't exist.");
            _tutorialSprite.gameObject.SetActive(false);
            yield return null;
        }


        _loadingImageTween.gameObject.SetActive(true);
        _loadingImageTween.ResetToBeginning();
        _loadingImageTween.PlayForward();

        _tutorialSprite.sprite2D = tutorialSprite;
        _tutorialSprite.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.4f);

        SetButtons(true);
        _isLoading = false;
    }

    /// <summary>
    /// Hiding always applies; showing is skipped on rulebook pages.
    /// </summary>
    private void SetButtons(bool isActive)
    {
        if (isActive)
        {
            if (!_isOnRulebook)
                _btnArrow.gameObject.SetActive(true);
        }
        else
        {
            _btnArrow.gameObject.SetActive(false);
        }
    }

    public void ClickLeft()
    {
        if (_isLoading)
            return;

        var nodeData = DialogueManager.nodeData;
        if (DialogueManager.isActive)
        {
            // curIndex is the page before the one shown (the first page stays); the comment index
            // is set one before it, then Interact advances onto it.
            curIndex = Mathf.Max(nodeData.commentIndex - 1, 0);
            nodeData.commentIndex = curIndex - 1;
        }

        DialoguePortraitPopup.Instance.Interact();
    }

    /// <summary>
    /// Moves forward with Interact alone, without touching the node's comment index.
    /// </summary>
    public void ClickRight()
    {
        if (_isLoading)
            return;

        DialoguePortraitPopup.Instance.Interact();
    }
}
