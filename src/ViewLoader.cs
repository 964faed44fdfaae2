/*
 * Loads views, using a single persistent instance created from a prefab on first access. A stack
 * of view types holds the navigation history, with the current view on top, and a table caches
 * view instances by type for reuse. Each load quits the current view and fades the loader panel
 * in. It then pushes the new type and runs Load, which may switch scenes while showing a tip, then
 * reuses or instantiates the view. FinishLoading fades the panel out and enters the view. Shared
 * flags link the calls: _isLoadingScene sets the fade-out speed, and _isLoadingPreview decides
 * whether a stored callback runs after the fade-out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ViewLoader : MonoBehaviour
{
    public ViewType CurrentViewType
    {
        get
        {
            return _viewStack.Count == 0 ? ViewType.None : _viewStack.Peek();
        }
    }

    public ViewBase CurrentViewBase
    {
        get
        {
            if (_viewStack.Count == 0)
            {
                // Reading this property with an empty stack also hides the loader panel.
                _loaderPanel.gameObject.SetActive(false);
                return null;
            }

            ViewBase view = null;
            if (_viewTable.TryGetValue((int)CurrentViewType, out view))
                return view;

            return null;
        }
    }

    public ViewType PrevViewType
    {
        get
        {
            if(_viewStack.Count < 2)
            {
                Debug.Log($"ViewStackCount({_viewStack.Count}) < 2");
                return _viewStack.Peek();
            }

            // Stack.ToArray lists the top first, so index 1 is the view beneath the current one.
            return _viewStack.ToArray()[1];
        }
    }

    [SerializeField]
    Image _loaderPanel;
    [SerializeField]
    Image _loaderUI;
    [SerializeField]
    TextMeshProUGUI _labelTip;

    Stack<ViewType> _viewStack = new Stack<ViewType>();
    /// <summary>
    /// Keyed by the int value of the ViewType; cached views are deactivated between uses rather
    /// than destroyed.
    /// </summary>
    Dictionary<int, ViewBase> _viewTable = new Dictionary<int, ViewBase>();

    static ViewLoader _instance = null;

    bool _isLoadingScene;
    ViewType _prevView;

    /// <summary>
    /// The stored callback runs after a fade-out only when this flag is true. LoadView clears both,
    /// and LoadViewOnSameScene stores a callback with the flag false. The callback therefore fires
    /// when a later LoadPrevView, which sets the flag, finishes returning to the previous view.
    /// </summary>
    bool _isLoadingPreview;
    Action _callbackPreview;

    #region Public
    public static ViewLoader Instance
    {
        get
        {
            // The loader is created lazily from the prefab on first access; Awake then keeps it
            // alive across scene loads.
            if(_instance == null)
            {
                GameObject loader = Instantiate(Resources.Load("Prefabs/UI/Common/ViewLoader")) as GameObject;
                loader.name = "~ViewLoader";

                _instance = loader.GetComponent<ViewLoader>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The type is pushed only after the fade-in, inside the callback, so CurrentViewType still
    /// reports the old view during the fade. callbackAfterFadeIn runs before that push. The earlier
    /// view is remembered so Load can choose a tip for this transition.
    /// </summary>
    public void LoadView(ViewType viewType, int paramKeyInt = -1, Action callbackAfterFadeIn = null)
    {
        _prevView = CurrentViewType;

        QuitCurrentView();

        _loaderPanel.gameObject.SetActive(true);
        _loaderUI.gameObject.SetActive(true);

        Action afterFadeIn = delegate ()
        {
            callbackAfterFadeIn?.Invoke();
            _viewStack.Push(viewType);
            StartCoroutine(Load(_viewStack.Peek(), paramKeyInt));
        };

        StartCoroutine(Fade(true, afterFadeIn));

        _isLoadingPreview = false;
        _callbackPreview = null;
    }

    public void LoadViewOnSameScene(ViewType viewType, Action actionPreview = null)
    {
        _prevView = CurrentViewType;

        QuitCurrentView();

        _loaderPanel.gameObject.SetActive(true);
        _loaderUI.gameObject.SetActive(true);

        Action afterFadeIn = delegate ()
        {
            _viewStack.Push(viewType);
            StartCoroutine(Load(_viewStack.Peek(), doNotSceneTransition : true));
        };

        StartCoroutine(Fade(true, afterFadeIn));

        _isLoadingPreview = false;
        _callbackPreview = actionPreview;
    }

    /// <summary>
    /// Pops the current view and reloads the one beneath it, with the loading graphic hidden. If
    /// the stack becomes empty, it returns without a fade and leaves no current view.
    /// </summary>
    public void LoadPrevView()
    {
        _prevView = CurrentViewType;

        QuitCurrentView();

        _viewStack.Pop();

        if (_viewStack.Count == 0)
            return;

        _loaderPanel.gameObject.SetActive(true);
        _loaderUI.gameObject.SetActive(false);

        Action afterFadeIn = delegate ()
        {
            StartCoroutine(Load(_viewStack.Peek()));
        };

        StartCoroutine(Fade(true, afterFadeIn));

        _isLoadingPreview = true;
    }

    public void QuitCurrentView()
    {
        ViewBase view = null;
        if (_viewTable.TryGetValue((int)CurrentViewType, out view))
            view.Quit();
    }
    #endregion

    /// <summary>
    /// Deactivates the cached views, optionally switches scenes, then reuses the cached view or
    /// loads, instantiates and caches a new one before handing it to FinishLoading.
    /// </summary>
    public IEnumerator Load(ViewType type, int paramKeyInt = -1, bool doNotSceneTransition = false)
    {
        BeginLoading();

        if (!doNotSceneTransition)
        {
            var sceneName = ViewSceneTable.GetSceneName(type);

            if (!string.IsNullOrEmpty(sceneName))
            {
                // The scene is loaded only when it differs from the active scene. The load is
                // polled every 0.1 seconds, followed by 0.2 real seconds, and 1.2 more seconds
                // when a tip is shown.
                if (SceneManager.GetActiveScene().name != sceneName)
                {
                    var isCompleteSceneLoading = false;
                    _isLoadingScene = true;

                    bool hasTip = SetTipText(_prevView, type);

                    SceneLoader.Instance.LoadScene(sceneName, null, delegate ()
                    {
                        isCompleteSceneLoading = true;
                    });

                    SoundManager.Instance.StopBGM();

                    while (!isCompleteSceneLoading)
                        yield return new WaitForSeconds(0.1f);

                    yield return new WaitForSecondsRealtime(0.2f);

                    // Leave time for read Tip
                    if (hasTip)
                        yield return new WaitForSecondsRealtime(1.2f);
                }
            }
            else
            {
                // With no scene for the view, the flag is cleared; when the scene is already
                // active, it keeps its previous value, so the fade-out speed may follow the last
                // real scene load.
                _isLoadingScene = false;
            }
        }
        
        ViewBase view;
        _viewTable.TryGetValue((int)type, out view);

        if (view == null)
        {
            // Use ResourcesLoad for MOD (Former - AssetBundles)
            var request = Resources.LoadAsync($"Prefabs/UI/Views/{type}");
            GameObject prefab = request.asset as GameObject;
            if (prefab == null)
            {
                Debug.LogErrorFormat("Can't Load Prefab - {0}", type);
                yield break;
            }

            while (!request.isDone)
            {
                Debug.Log($"{type.ToString()} is loading now... {request.progress.ToString()}");

                yield return null;
            }

            GameObject gameObject = GameObject.Instantiate(prefab);

            if (gameObject == null)
            {
                Debug.LogErrorFormat("Can't Instantiate View - {0}", type);
                yield break;
            }

            view = gameObject.GetComponent<ViewBase>();
            if (view == null)
            {
                Debug.LogErrorFormat("Require View Component - {0}", type);
                yield break;
            }

            // The view is parented under the view layer with its position reset to zero and its
            // scale reset to one.
            view.transform.SetParent(ViewLayer.Instance.transform);
            view.transform.localPosition = Vector3.zero;
            view.transform.localScale = Vector3.one;

            _viewTable.Add((int)type, view);

            yield return new WaitForSeconds(0.1f);

            if (type == ViewType.StageView)
            {
                // 스테이지 시작 시 이벤트/인연 이벤트가 있을 경우 내려오는 STAGE START 텍스트 보여주기 위해 렌더 지연
                yield return new WaitForSecondsRealtime(1.2f);
            }
            
            if (type == ViewType.InnAtticView)
            {
                // 다락방 모듈 로드 시간 고려
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }

        // Cached entries that now compare null, such as views destroyed with their scene under
        // Unity's null comparison, are removed before the view is shown.
        CleanUpNeedlessView();
        FinishLoading(view, paramKeyInt);
    }

    /// <summary>
    /// Deactivates the cached views; the loop returns at the first entry that compares null,
    /// leaving later entries as they were.
    /// </summary>
    void BeginLoading()
    {
        foreach (ViewBase v in _viewTable.Values)
        {
            if (v == null)
                return;

            v.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The view is loaded with the parameter and activated immediately, but Enter runs only after
    /// the fade-out completes.
    /// </summary>
    void FinishLoading(ViewBase view, int paramKeyInt)
    {
        Action afterFadeOut = delegate ()
        {
            view.Enter();

            if (_isLoadingPreview)
            {
                _callbackPreview?.Invoke();
                _callbackPreview = null;
            }
        };
        StartCoroutine(Fade(false, afterFadeOut));

        view.Load(paramKeyInt);
        view.gameObject.SetActive(true);
    }

    /// <summary>
    /// The timer starts after one frame and advances at the given speed. A speed of 4 takes about
    /// 0.25 seconds; a fade-out after a scene load uses 2, about 0.5 seconds. The panel, tip and
    /// loading graphic share one alpha, running 0 to 1 when fading in and 1 to 0 when fading out.
    /// After a 0.1-second pause, a fade-out hides the panel and tip before the callback runs.
    /// </summary>
    public IEnumerator Fade(bool isFadeIn, Action actionCallback = null)
    {
        float timer = 0f;
        float speed = isFadeIn ? 4f : _isLoadingScene ? 2f : 4f;

        float alpha = 0f;

        while (timer <= 1f)
        {
            yield return null;
            timer += Time.deltaTime * speed;

            alpha = Mathf.Lerp(isFadeIn ? 0 : 1, isFadeIn ? 1 : 0, timer);
            _loaderPanel.color = new Color(_loaderPanel.color.r, _loaderPanel.color.g, _loaderPanel.color.b, alpha);
            _labelTip.color = new Color(_labelTip.color.r, _labelTip.color.g, _labelTip.color.b, alpha);
            _loaderUI.color = new Color(_loaderUI.color.r, _loaderUI.color.g, _loaderUI.color.b, alpha);
        }

        yield return new WaitForSeconds(0.1f);

        if (!isFadeIn)
        {
            HideAllUI();
        }

        actionCallback?.Invoke();
    }

    /// <summary>
    /// Returns false with empty text when there was no earlier view or no tip exists for this pair
    /// of views. Otherwise it shows one randomly chosen localized line, clears the tip manager's
    /// tips and returns true, which makes Load wait longer.
    /// </summary>
    bool SetTipText(ViewType departure, ViewType destination)
    {
        SetTipFontSizeByRatio();
        _labelTip.gameObject.SetActive(true);

        Tip tip = TipManager.GetTip(departure, destination);
        if(departure == ViewType.None || tip == null)
        {
            _labelTip.text = "";

            return false;
        }

        var randValue = UnityEngine.Random.Range(0, tip.tipTexts.Length);
        _labelTip.text = UITextReplacer.ReplaceToRichText(Localization.Get(tip.tipTexts[randValue]));

        TipManager.ClearTips();

        return true;
    }

    void HideAllUI()
    {
        _loaderPanel.gameObject.SetActive(false);
        _labelTip.gameObject.SetActive(false);
    }

    void CleanUpNeedlessView()
    {
        var needDestroyKeys = _viewTable.Where(v => v.Value == null).ToList();

        for (int i = 0; i < needDestroyKeys.Count; ++i)
            _viewTable.Remove(needDestroyKeys[i].Key);
    }


    /// <summary>
    /// Scales the maximum tip font from 48 at a height of 1440. Smaller screens are reduced less
    /// than proportionally: 720 gives 0.5^0.75 ≈ 0.595 and a size of 29. Taller screens scale
    /// linearly, so 2160 gives 72.
    /// </summary>
    void SetTipFontSizeByRatio()
    {
        // Use 1440HD as Default BaseScreenSize
        var baseHeight = 1440f;
        var heightRatio = Screen.height / baseHeight;

        var resultRatio = (heightRatio < 1)
            ? Mathf.Pow(heightRatio, 0.75f)
            : heightRatio;

        _labelTip.fontSizeMax = (float)Mathf.RoundToInt(48 * resultRatio);
    }
}
