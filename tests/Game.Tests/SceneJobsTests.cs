using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Parts of the game that rest on the host's scene and prefab contents, played from the start as the player plays them: the save
/// view's new game and the test scenes.
/// </summary>
public class SceneJobsTests : GameTest
{
    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();

    [Fact]
    public void TheSaveViewsNewGameStartsTheFirstWeek()
    {
        GamePlayer.Boot();
        Live<TitleView>().PopupSaveLoad();
        Seconds(3);
        Assert.Equal(ViewType.SaveLoadView, ViewLoader.Instance.CurrentViewType);
        Live<SaveLoadView>().ClickNewGame();
        Seconds(3);
        Assert.Equal(ViewType.NewGameView, ViewLoader.Instance.CurrentViewType);
        Live<NewGameView>().ClickDifficultyNormal();
        Seconds(10);
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(1, RecordDataManager.Instance.CurStageNum);
        Assert.Empty(UnityHost.Exceptions);
    }

    // A test scene opened from the start, as the editor plays it; each is a run of its own.
    static T OpenTestScene<T>(string scene) where T : Object
    {
        UnityHost.Reset();
        BootScene.Open(scene);
        Seconds(1);
        return Live<T>();
    }

    static string Label(object tester, string field) =>
        ((UILabel)tester.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tester)).text;

    [Fact]
    public void EachTestSceneOpensFromTheStartAndIsDrivenByTheInput()
    {
        var hpns = TableDataManager.Instance.HpnCaseData.FindAll(x => x.strTitle != "");
        var happenings = OpenTestScene<HappeningTester>("HappeningTester");
        Assert.Equal(hpns[0].uName + " " + hpns[0].L10N_Title, Label(happenings, "_labelCurrent"));
        // Every row it lists shows, one after another.
        foreach (var hpn in hpns.Skip(1))
        {
            happenings.ClickRight();
            Assert.Equal(hpn.uName + " " + hpn.L10N_Title, Label(happenings, "_labelCurrent"));
        }
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("TabLeft").Perform();
        Assert.Equal(hpns[^2].uName + " " + hpns[^2].L10N_Title, Label(happenings, "_labelCurrent"));
        Assert.Empty(UnityHost.Exceptions);

        var quest = TableDataManager.Instance.AllQuestDatas.Find(x => x.strTitle != "");
        var quests = OpenTestScene<QuestTester>("QuestTester");
        Assert.Equal(quest.uName + " " + quest.L10N_Title, Label(quests, "_labelCurrent"));
        Assert.StartsWith(Localization.Get(quest.strResultDesc_Success), Label(quests, "_labelResult"));
        Assert.Empty(UnityHost.Exceptions);

        // The tester's one button plays the scene's dialogue and stops it.
        var dialogue = OpenTestScene<DialogueTester>("DialogueTester");
        dialogue.ButtonInteract();
        Seconds(1);
        Assert.False(DialoguePortraitPopup.Instance.isEnd);
        Assert.True(DialogueManager.isActive);
        dialogue.ButtonInteract();
        Seconds(1);
        Assert.True(DialoguePortraitPopup.Instance.isEnd);
        Assert.Empty(UnityHost.Exceptions);

        // The blank font draws nothing: every character of the lines is found missing.
        var fonts = OpenTestScene<FontAssetTester>("FontAssetTester");
        fonts.StartCheck();
        var lines = TableDataManager.Instance.DiagDatas;
        for (int i = 0; i < lines.Count && Label(fonts, "_number") != $"{lines.Count} / {lines.Count}"; i++) Seconds(1);
        Assert.Equal($"{lines.Count} / {lines.Count}", Label(fonts, "_number"));
        Assert.All(Localization.Get(lines[^1].strComment), c => Assert.Contains(c, fonts.MissingChar));
        Assert.Empty(UnityHost.Exceptions);

        OpenTestScene<Managers>("TestPopup");
        TestPopup.Show();
        Seconds(1);
        var popup = Live<TestPopup>();
        Assert.Contains(popup, PopupBase.Popups);
        popup.Close();
        Seconds(1);
        Assert.DoesNotContain(popup, PopupBase.Popups);
        Assert.Empty(UnityHost.Exceptions);
    }
}
