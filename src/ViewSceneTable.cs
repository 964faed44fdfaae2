/// <summary>
/// Maps each view type to the name of the scene that hosts it, and several views share one scene.
/// StageView and FM_ResultView use "InnGame", the twelve theme prologue views use "Prologue", and
/// MonthlyResultView and EpilogueLobbyView use "MonthlyResult". Any unlisted view type yields an
/// empty string, EpilogueView and EpilogueTrialView included.
/// </summary>
public class ViewSceneTable
{
    public static string GetSceneName(ViewType type)
    {
        switch(type)
        {
            case ViewType.TitleView:
                return "Title";
            case ViewType.InnLobbyView:
                return "InnLobby";
            case ViewType.StageView:
            case ViewType.FM_ResultView:
                return "InnGame";
            case ViewType.Theme01PrologueView:
            case ViewType.Theme02PrologueView:
            case ViewType.Theme03PrologueView:
            case ViewType.Theme04PrologueView:
            case ViewType.Theme05PrologueView:
            case ViewType.Theme06PrologueView:
            case ViewType.Theme07PrologueView:
            case ViewType.Theme08PrologueView:
            case ViewType.Theme09PrologueView:
            case ViewType.Theme10PrologueView:
            case ViewType.Theme11PrologueView:
            case ViewType.Theme12PrologueView:
                return "Prologue";
            case ViewType.MonthlyResultView:
            case ViewType.EpilogueLobbyView:
                return "MonthlyResult";
        }
        return string.Empty;
    }
}
