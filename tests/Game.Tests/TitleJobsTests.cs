/*
 * Runs the title menu's other choices end to end in the Unity host. Each test boots to the title
 * with OpenTitleMenu, calls the same methods the menu's buttons call, and waits with Seconds so
 * views and popups can settle. It then checks the current view type or the state of a component.
 * The settings test also quits and resets the host, boots again, and checks that the chosen
 * settings come back. Every test ends by asserting that the host recorded no exceptions.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;
using Zenvelin.SettingsGenerator;
using Zenvelin.UGUIComponentsForSettings;

/// <summary>
/// The title menu's choices other than new game and continue/load: settings, extras, credits
/// and quit, each called as the menu's buttons call them.
/// </summary>
public class TitleJobsTests : GameTest
{
    static ViewType CurrentView => ViewLoader.Instance.CurrentViewType;

    /// <summary>
    /// Returns the first live object of the type, or null if there is none, so the tests call it
    /// only after a wait has let the view be built.
    /// </summary>
    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();

    // Boots as the example does and opens the title menu with any key.
    static TitleView OpenTitleMenu()
    {
        BootScene.Make();
        var logo = UnityHost.AddSceneObject<LogoScene>("LogoScene");
        UnityHost.RunFrames(120);
        logo.OnFinish();
        Seconds(4);
        // Performing the UI map's AnyKey action opens the title menu; the assert below makes sure
        // the menu set is active before any test goes on.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").Perform();
        Seconds(2);
        var title = Live<TitleView>();
        Assert.True(title.titleMenuSet.activeSelf);
        return title;
    }

    /// <summary>
    /// Looks up a child of the settings popup by its name, so these names must match the popup's
    /// children.
    /// </summary>
    static ToggleUGUI Toggle(string name) => SettingsPopup.Instance.transform.Find(name).GetComponent<ToggleUGUI>();

    /// <summary>
    /// Reads the active flag of the post-process effect settings on the settings volume, adding
    /// that component first if it is missing.
    /// </summary>
    static bool EffectIsOn => SettingsVolume.Instance.GetOrAddComponent<PostProcessEffectSettings>().active;

    [Fact]
    public void TheLanguageFullScreenAndEffectSettingsTakeEffectAndAreKeptAfterARestart()
    {
        var title = OpenTitleMenu();
        title.PopupSettings();
        Seconds(1);
        var popup = SettingsPopup.Instance;
        Assert.True(popup.IsOpened);
        Assert.True(Toggle("FullScreenToggle").IsOn);
        Assert.True(Screen.fullScreen);
        Assert.True(EffectIsOn);

        string chosen = Localization.knownLanguages[1];
        // Setting the dropdown's index changes Localization.language at once, so the language is
        // checked straight away, before the popup closes.
        popup.GetComponent<UILanguageControlDropdown>().DropDownUGUI.SelectedIndex = 1;
        Assert.Equal(chosen, Localization.language);
        Toggle("FullScreenToggle").OnClick();
        Toggle("EffectToggle").OnClick();
        Seconds(1);
        Assert.False(Screen.fullScreen);
        Assert.False(EffectIsOn);
        popup.ClickClose();
        Seconds(1);
        Assert.False(popup.IsOpened);
        Assert.True(title.titleMenuSet.activeSelf);
        Assert.Empty(UnityHost.Exceptions);

        // Quitting writes the preferences; the next run starts in the chosen language, with the window and the settings
        // as they were left.
        Application.Quit();
        // The language is checked after Reset but before Boot, so it has to come from the
        // preferences that Quit wrote, not from the new boot.
        UnityHost.Reset();
        Assert.Equal(chosen, Localization.language);
        GamePlayer.Boot();
        Assert.False(Screen.fullScreen);
        Assert.False(EffectIsOn);
        Live<TitleView>().PopupSettings();
        Seconds(1);
        Assert.False(Toggle("FullScreenToggle").IsOn);
        Assert.True(Toggle("EffectToggle").IsOn);
        SettingsPopup.Instance.ClickClose();
        Seconds(1);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void ExtrasOpenTheCollectionsGalleryAndGoBackToTheTitle()
    {
        OpenTitleMenu().PopupExtras();
        Seconds(2);
        Assert.Equal(ViewType.ExtrasView, CurrentView);

        Live<ExtrasView>().GoCollection();
        Seconds(2);
        Assert.Equal(ViewType.CollectionView, CurrentView);
        var collection = Live<UICollectionPopup>();
        // Tab 3 is the gallery: the gallery tab must be shown and the adventurers tab hidden.
        collection.SetMenuTab(3);
        Assert.True(collection.tabGallery.gameObject.activeSelf);
        Assert.False(collection.tabAdventurers.gameObject.activeSelf);

        Live<CollectionView>().GoBack();
        Seconds(2);
        Assert.Equal(ViewType.ExtrasView, CurrentView);
        Live<ExtrasView>().GoBack();
        Seconds(2);
        Assert.Equal(ViewType.TitleView, CurrentView);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void MusicPlayedAgainOrResumedWhileFadingOutKeepsPlaying()
    {
        OpenTitleMenu();
        var sound = SoundManager.Instance;
        sound.PlayBGMByName("bgm_battleReady");
        Seconds(1);
        Assert.True(sound.bgmPlayer.isPlaying);

        // The track is played again 0.2 s into its stop, while it is still fading out, and must
        // still be playing one second later.
        sound.StopBGM();
        Seconds(0.2f);
        sound.PlayBGMByName("bgm_battleReady");
        Seconds(1);
        Assert.True(sound.bgmPlayer.isPlaying);

        sound.PauseBGM();
        Seconds(0.2f);
        sound.ResumeBGM();
        Seconds(1);
        Assert.True(sound.bgmPlayer.isPlaying);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void CreditsOpenAndGoBackToTheTitle()
    {
        OpenTitleMenu().PopupCredit();
        Seconds(2);
        Assert.Equal(ViewType.CreditView, CurrentView);

        Live<CreditView>().GoBack();
        Seconds(2);
        Assert.Equal(ViewType.TitleView, CurrentView);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void QuitAsksFirstAndThenQuits()
    {
        OpenTitleMenu().ClickQuitGame();
        Seconds(1);
        var confirm = Live<OkCancelPopup>();
        Assert.NotNull(confirm);
        // No quit is requested while the confirmation is open; the request comes only with its Ok.
        Assert.False(UnityHost.QuitRequested);

        confirm.Ok();
        Assert.True(UnityHost.QuitRequested);
        Assert.Empty(UnityHost.Exceptions);
    }
}
