/*
 * Runs the logo sequence: Awake turns the camera background white, Start plays the idle animation
 * once, and its completion fades a white overlay up, swaps in the second logo and fades the
 * overlay back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;

public class LogoScene : MonoBehaviour
{
    public Camera mainCamera;
    public SkeletonAnimation _logoAnimation;

    [SerializeField]
    SpriteRenderer _publisherLogo;
    [SerializeField]
    SpriteRenderer _whiteTransition;

    void Awake()
    {
        mainCamera.backgroundColor = Color.white;
    }

    void Start()
    {
        _logoAnimation.state.SetAnimation(0, "idle", false).Complete += delegate
        {
            PlayPublisherLogo();
        };
    }

    void PlayPublisherLogo()
    {
        _whiteTransition.gameObject.SetActive(true);

        LeanTween.alpha(_whiteTransition.gameObject, 0.8f, 0.5f).setOnComplete(delegate ()
        {
            _logoAnimation.gameObject.SetActive(false);
            _publisherLogo.gameObject.SetActive(true);

            LeanTween.alpha(_whiteTransition.gameObject, 0, 0.4f);
        });
    }

    /// <summary>
    /// Resets the overlay to transparent, fades it to 0.8 alpha over 0.4 seconds and then loads the
    /// title view.
    /// </summary>
    public void OnFinish()
    {
        _whiteTransition.color = new Color(1f, 1f, 1f, 0f);

        LeanTween.alpha(_whiteTransition.gameObject, 0.8f, 0.4f).setOnComplete(delegate ()
        {
            ViewLoader.Instance.LoadView(ViewType.TitleView);
        });
    }
}
