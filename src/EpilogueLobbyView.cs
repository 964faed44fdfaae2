/*
 * Runs the epilogue lobby as a chain of steps. Entering plays one inn event dialogue. Closing it
 * fades out, swaps the lobby animation for the dragon cave object and plays a second dialogue.
 * Closing that one fades out again and loads the epilogue view. Each step is started by a handler
 * added to the portrait popup's close action, and each fade waits a fixed two seconds.
 */
using System.Collections;
using UnityEngine;

public class EpilogueLobbyView : ViewBase
{
    private static EpilogueLobbyView _instance;
    public static EpilogueLobbyView Instance { get { return _instance; } }

    public override ViewType ViewType { get { return ViewType.EpilogueLobbyView; } }

    [SerializeField] private GameObject _lobbySpineAnimation;
    [SerializeField] private GameObject _lobbyDragonCave;
    [SerializeField] private GameObject _fadeOut;

    private void Awake()
    {
        _instance = this;

        // The portrait popup is initialised here, before OnEnter, because both dialogue steps show
        // through it.
        DialoguePortraitPopup.Instance.Init();
    }

    public override void OnLoad(int paramKeyInt = -1)
    {

    }

    public override void OnEnter()
    {
        PlayFirstDiag();
    }

    private void PlayFirstDiag()
    {
        var innEvent = TableDataManager.Instance.FindInnEventData("w48_last_01");
        InnEventManager.Instance.ApplyInnEventsOnPreInter(innEvent);

        // Subscribing after the events are applied makes PlaySecondDiag run when the player closes
        // this dialogue.
        DialoguePortraitPopup.Instance.dialogueCloseAction += PlaySecondDiag;
    }

    private void PlaySecondDiag()
    {
        _fadeOut.SetActive(true);
        StartCoroutine(PlaySc());
    }

    /// <summary>
    /// Waits 2 seconds behind the fade, swaps the scene objects, then waits another 2 seconds
    /// before the second dialogue starts.
    /// </summary>
    IEnumerator PlaySc()
    {
        yield return new WaitForSeconds(2f);

        _fadeOut.SetActive(false);
        _lobbySpineAnimation.gameObject.SetActive(false);
        _lobbyDragonCave.gameObject.SetActive(true);

        yield return new WaitForSeconds(2f);

        var innEvent2 = TableDataManager.Instance.FindInnEventData("w48_last_02");
        InnEventManager.Instance.ApplyInnEventsOnPreInter(innEvent2);

        DialoguePortraitPopup.Instance.dialogueCloseAction += GoEpilogueView;
    }

    private void GoEpilogueView()
    {
        _fadeOut.SetActive(true);

        StartCoroutine(DelayLoadView());
    }

    private IEnumerator DelayLoadView()
    {
        yield return new WaitForSeconds(2f);
        ViewLoader.Instance.LoadView(ViewType.EpilogueView, -1, null);
    }

    public override void OnQuit()
    {

    }
}
