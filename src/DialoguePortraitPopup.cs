/*
 * Runs a modal dialogue popup: it listens to DialogueManager's node-change and end events and, for
 * each node, shows one presenter (portrait, simple bubble, event CG, tutorial, separator or
 * memento) while hiding the others. Begin or BeginForReplay opens the popup and starts the named
 * dialogue from a delayed coroutine; requests made while the popup is open are queued with their
 * end callbacks and started one after another by EndDialogue. Player input reaches CallNext, which
 * is ignored while isLoading is set, cuts any running text typing, and otherwise advances the
 * manager unless choices have paused it. EndDialogue removes the event and input hooks, invokes
 * the stored reflection callback, and then either starts the next queued dialogue or fades the
 * popup out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using TMPro;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityEngine.InputSystem;

using Spine.Unity;
using Febucci.UI;
using MoreMountains.Feedbacks;

public class DialoguePortraitPopup : MonoBehaviour
{
    private static DialoguePortraitPopup _instance;
    /// <summary>
    /// Lazily created singleton: on first access the popup prefab is loaded from Resources,
    /// instantiated and parented under PopupLayer. Its scale is then reset to one because SetParent
    /// keeps the world transform by default.
    /// </summary>
    public static DialoguePortraitPopup Instance {
        get {
            if (_instance == null)
            {
                GameObject dialoguePopup = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Popups/DialoguePortraitPopup"), Vector3.zero, Quaternion.identity);
                dialoguePopup.transform.SetParent(PopupLayer.Instance.transform);
                dialoguePopup.transform.localScale = Vector3.one;

                _instance = dialoguePopup.GetComponent<DialoguePortraitPopup>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Bubble components used by SIMPLE nodes. Awake appends a clone of the first entry, so after
    /// Awake the list holds at least two bubbles and ShowSimpleDiag can always pick one other than
    /// the focused bubble.
    /// </summary>
    public List<DialogueCommentSimple> simpleComments = new List<DialogueCommentSimple>();

    /// <summary>
    /// Type of the node on screen; CallNext, DrawText and CutTextAnim branch on it, and EndDialogue
    /// resets it to NONE.
    /// </summary>
    DiagType _curDiagType = DiagType.NONE;

    public GameObject dialogueContainer;

    [SerializeField]
    private TextMeshProUGUI _textComment;

    // Portrait part
    public UILabel NPC_label;

    public DialoguePortraitAnimation NPCPortraitR;
    public DialoguePortraitAnimation NPCPortraitL;

    /// <summary>
    /// Goes false in Begin and back to true only when the closing fade completes.
    /// </summary>
    public bool isEnd = true;
    /// <summary>
    /// Starts true so input is ignored until BeginAfterTime has started a dialogue; it is also
    /// raised while CG and memento fades and separators run, blocking CallNext, OnNext and
    /// OnCancel.
    /// </summary>
    private bool isLoading = true;
    public GameObject playerChoicePrefab;
    public GameObject[] dialogueCursor;

    public GameObject commentPanel;

    public GameObject descriptionPanel;

    public UILabel CG_Text;

    private int defaultFontSize;
    private string defaultFontColor;

    private List<DialogueChoiceButton> currentChoices = new List<DialogueChoiceButton>();
    /// <summary>
    /// Raised by SetOptions while choice buttons are shown; CallNext won't advance until Interact
    /// clears it.
    /// </summary>
    private bool dialoguePaused = false;
    /// <summary>
    /// True while text is being typed; CallNext then finishes the typing instead of advancing.
    /// </summary>
    private bool animatingText = false;

    /// <summary>
    /// Set by BeginForReplay and cleared by Begin. In replays EVENT_CG and TUTORIAL nodes are
    /// skipped, and EndDialogue hides the replay background and removes the Cancel handler.
    /// </summary>
    private bool isReplay = false;

    /// <summary>
    /// Spine skeleton data filled in Awake and keyed by portrait name; ShowPortraitDiag looks
    /// entries up by the node's sprite name.
    /// </summary>
    private Dictionary<string, SkeletonDataAsset> characterDataAssets = new Dictionary<string, SkeletonDataAsset>();
    private DialoguePortraitAnimation targetSkeleton;

    /// <summary>
    /// The running typing coroutine, kept so CutTextAnim can stop it.
    /// </summary>
    IEnumerator NPC_TextAnimator;
    /// <summary>
    /// Dialogue names requested while the popup is open. The callback queue below is enqueued and
    /// dequeued in step with it, so each name stays paired with its own callback.
    /// </summary>
    private Queue<string> dialogueQueue = new Queue<string>();
    private Queue<(MethodInfo callback, object target)> _diagEndCallbackInfosQueue = new Queue<(MethodInfo callback, object target)>();
    /// <summary>
    /// Callback for the dialogue now running; EndDialogue invokes it on its target with no
    /// arguments and then clears it.
    /// </summary>
    private (MethodInfo callback, object target) _diagEndCallbackInfos;

    private Queue<MethodInfo> _diagEndMethodQueue = new Queue<MethodInfo>();
    private MethodInfo _callbackEndDiagM;

    #region Components
    [SerializeField]
    private DialogueTutorialPanel _dialoguePanel;

    [SerializeField]
    private DialogueGetMemento _dialogueGetMemento;

    // Extra Image
    [SerializeField]
    private UIDialogueImageLoader _extraImage;

    // Event Cg
    [SerializeField]
    private UIDialogueImageLoader _eventCG;

    // Conversation Separator
    [SerializeField]
    private DialogueCommentSeparator _separatorComment;

    [SerializeField]
    private SpriteRenderer _locationBgForReplay;

    [SerializeField]
    private SpriteAtlas _atlasLocBgType;

    [SerializeField]
    private MMFeedbacks _closeFeedback;

    private DialogueCommentSimple _currentSimpleComment;

    [SerializeField]
    private GameObject _btnSkip_for_rel;

    [SerializeField]
    private GameObject _btnSkip_for_dev;
    #endregion

    /// <summary>
    /// One-shot action run at the end of EndDialogue, and only when no queued dialogue follows; it
    /// is cleared after each call.
    /// </summary>
    public Action dialogueCloseAction;

    /// <summary>
    /// Records the comment text's starting size and colour; PostConditions restores that size and
    /// ShowSimpleDiag prefixes bubble text with that colour.
    /// </summary>
    void Awake()
    {
        defaultFontSize = (int)_textComment.fontSize;

        _btnSkip_for_rel.SetActive(false);
        _btnSkip_for_dev.SetActive(false);
        defaultFontColor = ColorUtility.ToHtmlStringRGB(_textComment.color);

        string[] portraits = {
            "staff_sara_portrait", "staff_butter_portrait", "staff_bami_portrait", "staff_dora_portrait", "staff_wisp_portrait",
            "npc_dragon_portrait"
        };
        for (int i = 0; i < portraits.Length; i++)
        {
            // Each portrait is loaded once here. Names that fail to load are left out of the
            // dictionary.
            SkeletonDataAsset dataAsset = SpineLoader.LoadSkeletonDataAssetByName(portraits[i]);
            if (dataAsset == null)
                continue;

            // Reads the skeleton data now, during Awake, instead of when the portrait is first
            // shown.
            dataAsset.GetSkeletonData(false);
            characterDataAssets.Add(portraits[i], dataAsset);
        }

        commentPanel.SetActive(false);

        // The clone sits beside the first bubble, starts hidden and is given the next free index.
        GameObject commentObj = Instantiate(simpleComments[0].gameObject);
        commentObj.transform.SetParent(simpleComments[0].transform.parent);
        commentObj.transform.localScale = Vector3.one;
        commentObj.gameObject.SetActive(false);

        var comment = commentObj.GetComponent<DialogueCommentSimple>();
        simpleComments.Add(comment);
        comment.nIndex = simpleComments.Count - 1;
    }

    /// <summary>
    /// Returns the popup to a closed look without touching event subscriptions or the queues.
    /// </summary>
    public void Init()
    {
        dialogueContainer.SetActive(false);
        HideTutorialDiag();
        HideGetMemento();
        commentPanel.SetActive(false);
    }

    /// <summary>
    /// Clears the choice pause and advances. It does nothing while the tutorial panel is still
    /// loading or when the manager has no active dialogue.
    /// </summary>
    public void Interact()
    {
        if (_curDiagType == DiagType.TUTORIAL && _dialoguePanel.IsLoading)
            return;
        if (!DialogueManager.isActive)
        {
            Debug.Log("There is no dialogue to interact.");
            return;
        }
        dialoguePaused = false;
        CallNext();
    }

    /// <summary>
    /// On a closed popup this stores the callback and starts BeginAfterTime, and the remaining
    /// setup below still runs at once in the same frame. On an open popup it only queues the name
    /// and callback and returns.
    /// </summary>
    public void Begin(string diagName, MethodInfo callbackEnd = null, object target = null)
    {
        if (!dialogueContainer.activeSelf)
        {
            _diagEndCallbackInfos = (callbackEnd, target);
            StartCoroutine(BeginAfterTime(diagName, 0.1f));
        }
        else
        {
            dialogueQueue.Enqueue(diagName);
            _diagEndCallbackInfosQueue.Enqueue((callbackEnd, target));
            return;
        }

        

        // Portraits are parked off-screen at x ±1800 here. BeginAfterTime later hides them and
        // moves them to ±800, and ShowPortraitDiag reactivates whichever side speaks.
        isLoading = true;
        isEnd = false;
        dialogueContainer.SetActive(true);

        NPCPortraitR.ResetActor();
        NPCPortraitL.ResetActor();

        NPCPortraitR.gameObject.transform.localPosition = new Vector3(1800, NPCPortraitR.gameObject.transform.localPosition.y,
            NPCPortraitR.gameObject.transform.localPosition.z);
        NPCPortraitL.gameObject.transform.localPosition = new Vector3(-1800, NPCPortraitL.gameObject.transform.localPosition.y,
            NPCPortraitL.gameObject.transform.localPosition.z);

        commentPanel.SetActive(false);

        isReplay = false;
    }

    /// <summary>
    /// Like Begin, this only queues the dialogue when one is already showing. The replay setup
    /// below runs only when no dialogue is showing.
    /// </summary>
    public void BeginForReplay(string diagName, EventLoc bgType, MethodInfo callbackEnd = null, object target = null)
    {
        if (!dialogueContainer.activeSelf)
        {
            _diagEndCallbackInfos = (callbackEnd, target);
            // The replay skip button is shown only on this path and is hidden again when the last
            // queued dialogue ends.
            _btnSkip_for_rel.SetActive(true);
            StartCoroutine(BeginAfterTime(diagName, 0.1f));
        }
        else
        {
            dialogueQueue.Enqueue(diagName);
            _diagEndCallbackInfosQueue.Enqueue((callbackEnd, target));
            return;
        }

        isLoading = true;
        isEnd = false;
        dialogueContainer.SetActive(true);

        NPCPortraitR.ResetActor();
        NPCPortraitL.ResetActor();

        NPCPortraitR.gameObject.transform.localPosition = new Vector3(1800, NPCPortraitR.gameObject.transform.localPosition.y,
            NPCPortraitR.gameObject.transform.localPosition.z);
        NPCPortraitL.gameObject.transform.localPosition = new Vector3(-1800, NPCPortraitL.gameObject.transform.localPosition.y,
            NPCPortraitL.gameObject.transform.localPosition.z);

        commentPanel.SetActive(false);

        isReplay = true;

        // The sprite name is built from the enum's integer value; for example, a value of 3 gives
        // "diag_locBgType_3".
        Sprite sprite = _atlasLocBgType.GetSprite(string.Format("diag_locBgType_{0}", (int)bgType));
        Debug.Log(bgType);
        _locationBgForReplay.sprite = sprite;
        _locationBgForReplay.gameObject.SetActive(true);

        // 이벤트 다이얼로그 플레이중에 취소 버튼 누르면 종료시킴
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
    }

    /// <summary>
    /// Waits delayTime twice and turns on the blur between the waits, so a delay of 0.1 means 0.2
    /// seconds pass before the dialogue starts. Only after BeginDialogue is isLoading cleared, so
    /// presses during the wait are ignored.
    /// </summary>
    IEnumerator BeginAfterTime(string diagName, float delayTime = 0.75f)
    {
        yield return new WaitForSeconds(delayTime);
        if (PostProcessingController.Instance != null)
        {
            PostProcessingController.Instance.TurnOnBlur(0.2f);
        }
        yield return new WaitForSeconds(delayTime);

        NPCPortraitR.gameObject.SetActive(false);
        NPCPortraitL.gameObject.SetActive(false);

        NPCPortraitR.gameObject.transform.localPosition = new Vector3(800, NPCPortraitR.gameObject.transform.localPosition.y,
            NPCPortraitR.gameObject.transform.localPosition.z);
        NPCPortraitL.gameObject.transform.localPosition = new Vector3(-800, NPCPortraitL.gameObject.transform.localPosition.y,
            NPCPortraitL.gameObject.transform.localPosition.z);

        // Subscribing here instead of in Begin lets dialogues started from the queue subscribe
        // again after EndDialogue has unsubscribed. EndDialogue removes these same three handlers.
        DialogueManager.OnNodeChange += UpdateUI;
        DialogueManager.OnEnd += EndDialogue;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnNext;

        DialogueManager.BeginDialogue(diagName);

        isLoading = false;
    }

    /// <summary>
    /// Order matters: loading blocks everything, a typing animation is finished first, and only
    /// then does the call advance, unless choices have paused it. CG and memento nodes fade out
    /// over 0.2 seconds with isLoading raised, and DialogueManager.Next runs in the fade callback.
    /// A second press during the fade is ignored, and a press while their own animation still plays
    /// does nothing.
    /// </summary>
    public void CallNext()
    {
        if (isLoading)
            return;

        if (animatingText)
        {
            CutTextAnim();
            return;
        }
        if (!dialoguePaused)
        {
            if (_curDiagType == DiagType.EVENT_CG)
            {
                if (!_eventCG.IsAnimating)
                {
                    isLoading = true;
                    descriptionPanel.SetActive(false);
                    SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press");
                    _eventCG.FadeOutAndHide(0.2f, () => {
                        isLoading = false;
                        DialogueManager.Next();
                    });
                }
            }
            else if (_curDiagType == DiagType.GET_MEMENTO)
            {
                if (!_dialogueGetMemento.IsAnimating)
                {
                    isLoading = true;
                    SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press");
                    _dialogueGetMemento.FadeOutAndHide(0.2f, () => {
                        isLoading = false;
                        DialogueManager.Next();
                    });
                }
            }
            else
            {
                SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press");
                DialogueManager.Next();
            }
        }
    }

    /// <summary>
    /// Runs on every node change. It destroys the previous choice buttons, clears both text fields
    /// and applies token and font-size changes through PostConditions. It then shows the presenter
    /// matching the node type, hides the rest, and plays the current comment's audio entry unless
    /// that entry is empty.
    /// </summary>
    void UpdateUI(DialogueManager.NodeData data)
    {
        MouseControl.SetCursor(MouseCursorType.Talking);

        foreach (DialogueChoiceButton obj in currentChoices)
        {
            Destroy(obj.gameObject);
        }
        currentChoices = new List<DialogueChoiceButton>();

        _textComment.text = "";
        CG_Text.text = "";

        dialogueContainer.SetActive(true);

        PostConditions(data);

        _curDiagType = data.diagType;

        switch (data.diagType)
        {
            case DiagType.PORTRAIT:
                HideSimpleDiag();
                HideEventCG();
                HideTutorialDiag();
                HideSeparator();

                ShowPortraitDiag(data);
                HideGetMemento();
                break;
            case DiagType.SIMPLE:
                HidePortraitDiag();
                HideEventCG();
                HideTutorialDiag();
                HideSeparator();

                ShowSimpleDiag(data);
                HideGetMemento();
                break;
            // In replays, CG and tutorial nodes are skipped by advancing at once; the return also
            // skips the audio at the end.
            case DiagType.EVENT_CG:
                if (isReplay)
                {
                    DialogueManager.Next();
                    return;
                }

                HidePortraitDiag();
                HideSimpleDiag();
                HideTutorialDiag();
                HideSeparator();

                ShowEventCG(data.comments[data.commentIndex], data.sprite);
                HideGetMemento();
                break;
            case DiagType.TUTORIAL:
                if (isReplay)
                {
                    DialogueManager.Next();
                    return;
                }

                HidePortraitDiag();
                HideSimpleDiag();
                HideEventCG();
                HideSeparator();

                ShowTutorialDiag(data);
                HideGetMemento();
                break;
            case DiagType.SEPARATOR:
                HidePortraitDiag();
                HideEventCG();
                HideTutorialDiag();
                HideSimpleDiag();

                ShowSeparator();
                HideGetMemento();
                break;
            case DiagType.GET_MEMENTO:
                HidePortraitDiag();
                HideEventCG();
                HideTutorialDiag();
                HideSimpleDiag();
                HideSeparator();

                ShowGetMemento(data);
                break;
        }
        if (data.audios[data.commentIndex] != "")
        {
            SoundManager.Instance.PlaySoundByName(data.audios[data.commentIndex]);
        }
    }

    /// <summary>
    /// isRight picks the speaking side. That portrait becomes targetSkeleton and is undimmed, while
    /// the other side is dimmed.
    /// </summary>
    void ShowPortraitDiag(DialogueManager.NodeData data)
    {
        commentPanel.SetActive(true);
        if (data.isRight)
        {
            targetSkeleton = NPCPortraitR;
            NPCPortraitL.SetStateDimmed(true);
            NPCPortraitR.SetStateDimmed(false);
        }
        else
        {
            targetSkeleton = NPCPortraitL;
            NPCPortraitR.SetStateDimmed(true);
            NPCPortraitL.SetStateDimmed(false);
        }
        targetSkeleton.gameObject.SetActive(true);

        // For player nodes every comment is a choice, so SetOptions builds buttons and pauses. The
        // skeleton is reloaded only when the shown actor differs from the node's; otherwise only
        // the expression changes.
        if (data.isPlayer)
        {
            if (data.sprite != "")
            {
                if (targetSkeleton.CurrentActor.actor != data.actor)
                {
                    SkeletonDataAsset sDataAsset = characterDataAssets[data.sprite];
                    if (sDataAsset == null)
                        return;

                    targetSkeleton.InitSkeletonData(data, sDataAsset);
                }
                else
                {
                    targetSkeleton.SetExpression(data.expressions[data.commentIndex], data.actor);
                }
            }

            SetOptions(data.comments);
            if (data.actor.Length > 0)
                NPC_label.text = data.actor;
        }
        else
        {
            if (data.sprite != "")
            {
                // NPC nodes compare the current actor against the sprite name rather than the
                // actor label.
                if (targetSkeleton.CurrentActor.actor != data.sprite)
                {
                    SkeletonDataAsset sDataAsset = characterDataAssets[data.sprite];
                    if (sDataAsset == null)
                        return;

                    targetSkeleton.InitSkeletonData(data, sDataAsset);
                }
                else
                {
                    targetSkeleton.SetExpression(data.expressions[data.commentIndex], data.sprite);
                }
            }

            if (data.sprite == "npc_dragon_portrait")
                _textComment.color = UIColor.Blue;
            else
                _textComment.color = UIColor.Brown600;

            // DrawText runs up to its first yield here and sets the text. The continue cursor
            // stays hidden until StopPortraitAnimatingText shows it.
            NPC_TextAnimator = DrawText(data.comments[data.commentIndex], 0.01f);
            StartCoroutine(NPC_TextAnimator);
            dialogueCursor[0].SetActive(false);

            if (data.actor.Length > 0)
            {
                // When the speaker name changes, the label is placed 8 units above its end
                // position at x 586 or -586 and tilted -3 or 3 degrees. It then slides into place
                // over 0.05 seconds.
                if(NPC_label.text != data.actor)
                {
                    Vector3 lEndPos = new Vector3(data.isRight ? 586 : -586, NPC_label.transform.localPosition.y, NPC_label.transform.localPosition.z);
                    NPC_label.transform.localPosition = lEndPos + new Vector3(0, 8, 0);
                    NPC_label.transform.localRotation = Quaternion.Euler(0, 0, data.isRight ? -3 : 3);
                    TweenPosition.Begin(NPC_label.gameObject, 0.05f, lEndPos);
                }

                NPC_label.text = data.actor;
            }
        }


        // A named extra image fades in over 0.05 seconds; without one, any previous image is
        // hidden.
        if (data.extraImage != "")
        {
            _extraImage.SetSprite(data.extraImage, 0.05f);
        }
        else
        {
            _extraImage.Hide();
        }
    }


    void HidePortraitDiag()
    {
        NPCPortraitL.gameObject.SetActive(false);
        NPCPortraitR.gameObject.SetActive(false);
        commentPanel.SetActive(false);

        _extraImage.Hide();
    }
    /// <summary>
    /// isLoading stays raised while the CG sprite fades in over 0.5 seconds. The callback then
    /// shows the description panel, releases input and starts the word-by-word typing.
    /// </summary>
    void ShowEventCG(string comment, string spriteName)
    {
        isLoading = true;
        _eventCG.SetSprite(spriteName, 0.5f, () =>
        {
            descriptionPanel.SetActive(true);
            isLoading = false;

            NPC_TextAnimator = DrawText(comment, 0.01f);
            StartCoroutine(NPC_TextAnimator);
            dialogueCursor[1].SetActive(false);
        });
    }
    void HideEventCG()
    {
        descriptionPanel.SetActive(false);
        _eventCG.Hide();
    }

    /// <summary>
    /// "clear" in the current comment's extra data hides every bubble first and forgets the focused
    /// one.
    /// </summary>
    private void ShowSimpleDiag(DialogueManager.NodeData data)
    {
        if (data.extraData[data.commentIndex].Contains("clear"))
            HideSimpleDiag();

        var target = (DialogueCommentSimple)null;
        var actorName = data.actor;
        // Player nodes show choice buttons, unfocus the current bubble and return, leaving
        // _currentSimpleComment as it was.
        if (data.isPlayer)
        {
            if (data.extraData[data.commentIndex].Contains("clear"))
            {
                HideSimpleDiag();
            }

            SetOptions(data.comments);

            if (_currentSimpleComment != null)
                _currentSimpleComment.SetFocused(false);

            return ;
        }
        else
        {
            // A line from the same speaker reuses the focused bubble.
            if (_currentSimpleComment != null && _currentSimpleComment.ActorName == actorName)
            {
                target = _currentSimpleComment;
            }
            else
            {
                // For normal lines the loop ends with target set to the last bubble that isn't the
                // focused one, and a focused info bubble is hidden. For info lines the first other
                // bubble becomes target, and every later bubble, the focused one included, is
                // hidden. Example with bubbles A (focused) and B: a normal line picks B and hides
                // A only if A is info; an info line hides A and picks B.
                var hasInactiveFocus = false;
                foreach (var c in simpleComments)
                {
                    if (!data.isInfo)
                    {
                        if (_currentSimpleComment != null && c.name == _currentSimpleComment.name)
                        {
                            if (c.IsInfo)
                                c.HideComment();
                        }
                        else
                        {
                            target = c;
                        }
                    }
                    else
                    {
                        if ((_currentSimpleComment != null && c.name == _currentSimpleComment.name) || hasInactiveFocus)
                            c.HideComment();
                        else
                        {
                            target = c;
                            hasInactiveFocus = true;
                        }
                    }
                }

                if (_currentSimpleComment != null)
                    _currentSimpleComment.SetFocused(false);
            }
        }


        // -1 is passed when there is no size override. With "fs", the first comma-separated field
        // is the size; for example, "28,fs" gives 28.
        int textSize = -1;

        if (data.extraData[data.commentIndex].Contains("fs"))
        {
            int fSize = defaultFontSize;
            int.TryParse(data.extraData[data.commentIndex].Split(",")[0], out fSize);
            textSize = fSize;
        }
        {
            // The text is prefixed with the default colour as a bracketed hex tag, and its colour
            // keywords are converted first.
            var comment = ReplaceColorKeyword(data.comments[data.commentIndex]);
            target.SetComment("[" + defaultFontColor + "]" + comment,
                data.actor, data.sprite + "_" + data.expressions[data.commentIndex], data.camp, textSize, data.isRight, data.isInfo);
        }
        _currentSimpleComment = target;
    }

    /// <summary>
    /// Hides every bubble and drops the focus, so the next NPC line searches for a fresh bubble.
    /// </summary>
    void HideSimpleDiag()
    {
        foreach (var c in simpleComments)
        {
            c.HideComment();
        }
        _currentSimpleComment = null;
    }

    /// <summary>
    /// The tutorial style comes from the extra data: "sp" gives 1 and is checked before "vi", which
    /// gives 2; anything else gives 0.
    /// </summary>
    void ShowTutorialDiag(DialogueManager.NodeData data)
    {
        _dialoguePanel.gameObject.SetActive(true);
        int tutoType = 0;
        if (data.extraData[data.commentIndex].Contains("sp"))
            tutoType = 1;
        else if (data.extraData[data.commentIndex].Contains("vi"))
            tutoType = 2;

        _dialoguePanel.SetTutorial(tutoType, data.sprite, data.expressions[data.commentIndex], data.actor, data.comments[data.commentIndex], false);
    }

    void HideTutorialDiag()
    {
        _dialoguePanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// The whole extra-data entry is read as the memento number; for example, "12" gives 12.
    /// </summary>
    void ShowGetMemento(DialogueManager.NodeData data)
    {
        int memNum = 0;
        int.TryParse(data.extraData[data.commentIndex], out memNum);

        _dialogueGetMemento.SetMementoInfo(memNum);
    }

    void HideGetMemento()
    {
        _dialogueGetMemento.Hide();
    }

    /// <summary>
    /// Input stays blocked until the separator reports that its display has finished.
    /// </summary>
    void ShowSeparator()
    {
        isLoading = true;
        _separatorComment.SetComment(() => {
            isLoading = false;
        });
    }

    void HideSeparator()
    {
        _separatorComment.HideComment();
    }

    /// <summary>
    /// Also runs from OnDisable and from the replay Cancel handler. Handlers and the Submit binding
    /// are removed first, then the manager's dialogue is ended and the presenters are cleared.
    /// </summary>
    public void EndDialogue(DialogueManager.NodeData data = null)
    {
        SoundManager.Instance.StopTextTypingSound();

        DialogueManager.OnNodeChange -= UpdateUI;
        DialogueManager.OnEnd -= EndDialogue;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnNext;

        DialogueManager.EndDialogue();

        _extraImage.Hide();
        HideSimpleDiag();
        HideTutorialDiag();
        ResetCommentPanel();

        _curDiagType = DiagType.NONE;

        // The callback runs through reflection on its stored target with no arguments and is then
        // cleared, so it fires once per dialogue.
        _diagEndCallbackInfos.callback?.Invoke(_diagEndCallbackInfos.target, null);
        _diagEndCallbackInfos = (null, null);

        // A queued dialogue starts after two 0.2-second waits while the popup and blur stay up.
        // The return skips the fade, the close feedback and dialogueCloseAction, so these run only
        // when the queue is empty.
        if (dialogueQueue.Count != 0)
        {
            string diagName = dialogueQueue.Dequeue();
            var callbackInfo = _diagEndCallbackInfosQueue.Dequeue();
            if(diagName != null)
            {
                _diagEndCallbackInfos = callbackInfo;
                StartCoroutine(BeginAfterTime(diagName, 0.2f));
            }
            return;
        }
        else
        {
            if (PostProcessingController.Instance != null)
            {
                PostProcessingController.Instance.TurnOffBlur(false);
            }

            _btnSkip_for_rel.SetActive(false);

            // Fades the replay background's alpha to 0 over 0.3 seconds and copies each value onto
            // the panel and the comment text. On completion the container closes, the alphas and
            // background colour are restored, and any dialogue queued during the fade is started
            // through Begin.
            LTDescr fadeTween = LeanTween.alpha(_locationBgForReplay.gameObject, 0, 0.3f);
            fadeTween.setOnUpdate((float alpha) => {
                dialogueContainer.GetComponent<UIPanel>().alpha = alpha;
                _textComment.alpha = alpha;
            });
            fadeTween.setOnComplete(() => {
                isEnd = true;
                dialogueContainer.SetActive(false);
                MouseControl.SetToDefault();

                dialogueContainer.GetComponent<UIPanel>().alpha = 1f;
                _textComment.alpha = 1f;
                if (isReplay)
                {
                    _locationBgForReplay.gameObject.SetActive(false);
                }
                _locationBgForReplay.color = Color.white;
                if (dialogueQueue.Count != 0)
                {
                    var queuedCallback = _diagEndCallbackInfosQueue.Dequeue();
                    Begin(dialogueQueue.Dequeue(), queuedCallback.callback, queuedCallback.target);
                }
            });

            // 이벤트 다이얼로그 플레이중에 취소 버튼 누르면 종료시킴
            if (isReplay)
                Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
        }

        _closeFeedback.PlayFeedbacks();
        dialogueCloseAction?.Invoke();
        dialogueCloseAction = null; // 이전에 호출되어야 할 CloseAction이 비상에 쌓였을 때, 의도하지 않은 시점에 실행되는 문제를 방지
    }

    /// <summary>
    /// Ends any running dialogue when the popup is disabled, which also removes its event and input
    /// handlers.
    /// </summary>
    void OnDisable()
    {
        EndDialogue(null);
    }

    /// <summary>
    /// Ends the typing state: it stops the typing sound and shows the portrait cursor. On portrait
    /// nodes it also stops the talk animation.
    /// </summary>
    public void StopPortraitAnimatingText()
    {
        SoundManager.Instance.StopTextTypingSound();

        animatingText = false;
        dialogueCursor[0].SetActive(true);

        if (_curDiagType == DiagType.PORTRAIT)
            targetSkeleton.StopAnimationTalk();
    }

    /// <summary>
    /// On portrait nodes the full text is set, and TypewriterByCharacter reveals it after a fixed
    /// 0.01-second wait. The time argument is not used on that path, and animatingText stays true
    /// until StopPortraitAnimatingText. On event CG nodes the text is typed into CG_Text word by
    /// word, one character every time seconds, and the coroutine clears the typing state itself.
    /// </summary>
    IEnumerator DrawText(string text, float time)
    {
        animatingText = true;
        SoundManager.Instance.PlayTextTypingSound();
        if (_curDiagType == DiagType.PORTRAIT)
        {
            _textComment.text = text;
            yield return new WaitForSeconds(0.01f);
            _textComment.GetComponent<TypewriterByCharacter>().StartShowingText(true);
            targetSkeleton.PlayAnimationTalk();
        }
        else if(_curDiagType == DiagType.EVENT_CG)
        {
            string[] words = text.Split(' ');
            for (int w = 0; w < words.Length; w++)
            {
                string word = words[w];
                if (w != words.Length - 1)
                {
                    word = word + " ";
                }
                string previousText = CG_Text.text;
                float currentheight = CG_Text.height;
                if (CG_Text.height > currentheight)
                {
                    previousText += Environment.NewLine;;
                }

                for (int i = 0; i < word.Length; i++)
                {
                    string shownPart;
                    // Once a "<" appears, i jumps ahead to the first ">" so that a colour keyword
                    // appears whole and already converted. For "<b>gold", i goes from 0 to 2, and
                    // the first step shows the colour tag instead of a bare "<".
                    if (word.Substring(0, i + 1).Contains("<"))
                    {
                        bool isColorKeyword = false;
                        while (!isColorKeyword)
                        {
                            if (word.Substring(0, i + 1).Contains(">"))
                            {
                                isColorKeyword = true;
                            }
                            else
                            {
                                i++;
                            }
                        }
                        shownPart = ReplaceColorKeyword(word.Substring(0, i + 1));
                    }
                    else
                    {
                        shownPart = (word.Substring(0, i + 1));
                    }
                    CG_Text.text = previousText + shownPart;
                    yield return new WaitForSeconds(time);
                }
            }
            animatingText = false;
            SoundManager.Instance.StopTextTypingSound();
            dialogueCursor[1].SetActive(true);
        }
    }

    /// <summary>
    /// Stops the typing coroutine. Portrait nodes skip the typewriter to its end; CG nodes write
    /// the current comment in full, read from DialogueManager.nodeData with its keywords converted.
    /// The cursor index is 0 for portraits and 1 for CG.
    /// </summary>
    void CutTextAnim()
    {
        if (NPC_TextAnimator != null)
            StopCoroutine(NPC_TextAnimator);

        int cursorIndex = 0;
        if (_curDiagType == DiagType.PORTRAIT)
        {
            var talkingText = _textComment.GetComponent<TypewriterByCharacter>();
            talkingText.SkipTypewriter();

            StopPortraitAnimatingText();
        }
        else if (_curDiagType == DiagType.EVENT_CG)
        {
            cursorIndex = 1;
            CG_Text.text = ReplaceColorKeyword(DialogueManager.nodeData.comments[DialogueManager.nodeData.commentIndex]);
            animatingText = false;
            SoundManager.Instance.StopTextTypingSound();
        }

        dialogueCursor[cursorIndex].SetActive(true);
    }

    /// <summary>
    /// Buttons are cloned from the prefab under its parent and stacked 150 units apart from y 60
    /// (60, 210, 360, ...). Each slides 20 units up over 0.15 seconds, and SetText receives the
    /// choice's position in the array.
    /// </summary>
    public void SetOptions(string[] choices)
    {
        for (int i = 0; i < choices.Length; i++)
        {
            GameObject button = Instantiate(playerChoicePrefab.gameObject, playerChoicePrefab.transform.position, Quaternion.identity);
            button.transform.SetParent(playerChoicePrefab.transform.parent, true);
            button.transform.localPosition = new Vector3(0f, 60 + 150 * i);
            button.transform.localScale = new Vector3(1f, 1f, 1f);
            button.SetActive(true);
            TweenPosition.Begin(button, 0.15f, button.transform.localPosition + new Vector3(0, 20, 0));

            currentChoices.Add(button.GetComponent<DialogueChoiceButton>());
            currentChoices[currentChoices.Count - 1].SetText(i, choices[i]);
        }
        // Advancing stays blocked until Interact clears this.
        dialoguePaused = true;
    }

    /// <summary>
    /// Runs before the presenters so they see the substituted text and the right font size. Player
    /// nodes keep whatever size was last set.
    /// </summary>
    void PostConditions(DialogueManager.NodeData data)
    {
        ReplaceWord(data);

        if (!data.isPlayer)
        {
            if (data.extraData[data.commentIndex].Contains("fs"))
            {
                int fontSize = defaultFontSize;
                int.TryParse(data.extraData[data.commentIndex].Split(",")[0], out fontSize);
                _textComment.fontSize = fontSize;
            }
            else
            {
                _textComment.fontSize = defaultFontSize;
            }
        }
    }
    void ResetCommentPanel()
    {
        _textComment.text = "";
        NPC_label.text = "";
    }

    /// <summary>
    /// Replaces the {NAME} and {GOLD} tokens in the current comment and writes the result back into
    /// data.comments, so later reads of that node see the replaced text.
    /// </summary>
    void ReplaceWord(DialogueManager.NodeData data)
    {
        if (data.comments[data.commentIndex].Contains("{NAME}"))
        {
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("{NAME}", "플레이어 이름");
        }
        if (data.comments[data.commentIndex].Contains("{GOLD}"))
        {
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("{GOLD}", "999,999");
        }
    }

    /// <summary>
    /// Maps &lt;b&gt;, &lt;w&gt;, &lt;u&gt; and &lt;r&gt; to bracketed hex colour tags built from
    /// UIColor, and &lt;/&gt; to the closing [-] tag. All other text is left unchanged.
    /// </summary>
    string ReplaceColorKeyword(string strText)
    {
        string strReplaceText = strText;
        if (strText.Contains("<b>"))
        {
            strReplaceText = strReplaceText.Replace("<b>", "[" + ColorUtility.ToHtmlStringRGB(UIColor.SecondaryDark) + "]");
        }
        if (strText.Contains("<w>"))
        {
            strReplaceText = strReplaceText.Replace("<w>", "[" + ColorUtility.ToHtmlStringRGB(UIColor.DarkRed) + "]");
        }
        
        if (strText.Contains("<u>"))
        {
            strReplaceText = strReplaceText.Replace("<u>", "[" + ColorUtility.ToHtmlStringRGB(UIColor.CharUnique) + "]");
        }
        if (strText.Contains("<r>"))
        {
            strReplaceText = strReplaceText.Replace("<r>", "[" + ColorUtility.ToHtmlStringRGB(UIColor.CharRare) + "]");
        }

        if (strText.Contains("</>"))
        {
            strReplaceText = strReplaceText.Replace("</>", "[-]");
        }
        return strReplaceText;
    }

    /// <summary>
    /// Bound only during replays. It ends the dialogue at once unless the popup is closed or
    /// loading.
    /// </summary>
    private void OnCancel(InputAction.CallbackContext context)
    {
        if (dialogueContainer.activeSelf && !isLoading)
        {
            EndDialogue(null);
        }
    }

    /// <summary>
    /// Submit handler bound in BeginAfterTime; it is ignored while the popup is closed or loading.
    /// </summary>
    private void OnNext(InputAction.CallbackContext context)
    {
        if (dialogueContainer.activeSelf && !isLoading)
        {
            CallNext();
        }
    }
}
