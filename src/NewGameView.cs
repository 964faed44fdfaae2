/*
 * Lets the player pick a difficulty and start a new game from a given week. OnLoad stores the week
 * and blocks Confirm until OnEnter clears the flag. OnEnter and OnQuit add and remove the
 * Cancel-key handler as a pair. Each difficulty button records its choice and calls Confirm.
 * Confirm checks the week against table data, sets up the new record, then loads a theme prologue
 * or the inn lobby.
 */
using UnityEngine;

public class NewGameView : ViewBase
{
    private static NewGameView _instance;
    public static NewGameView Instance
    {
        get
        {
            return _instance;
        }
    }
    public override ViewType ViewType
    {
        get
        {
            return ViewType.NewGameView;
        }
    }

    /// <summary>
    /// Week the new game should start at, taken from OnLoad's parameter; it is -1 when no value is
    /// passed.
    /// </summary>
    private int _startingWeekNum;
    /// <summary>
    /// While true, Confirm returns at once; OnLoad sets it and OnEnter clears it.
    /// </summary>
    private bool _isTweening;

    private DifficultyType _selectedDifficulty = DifficultyType.NORMAL;

    public override void OnEnter()
    {
        // Entering twice without OnQuit in between would attach the handler a second time, so one
        // Cancel press would call GoBack twice.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        _isTweening = false;
    }

    public override void OnLoad(int paramKeyInt = -1)
    {
        _startingWeekNum = paramKeyInt;
        _isTweening = true;
    }

    public override void OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
    }

    public void GoBack()
    {
        ViewLoader.Instance.LoadPrevView();
    }

    public void Confirm()
    {
        if (_isTweening)
            return;

        // Falls back to week 1 when the table lookup finds no data for the requested week, so an
        // unknown number still starts a game.
        int startingWeekNum = _startingWeekNum;
        if (TableDataManager.Instance.FindWeekInitData(startingWeekNum, true) == null)
            startingWeekNum = 1;

        RecordDataManager.Instance.InitNewGame(startingWeekNum, _selectedDifficulty);

        // The view changes only when this call returns true; otherwise the record is already
        // initialised but the player stays on this view.
        if (CommonMethods.SetContinuableStageFlag(false))
        {
            SoundManager.Instance.StopBGM();
            // Prologue weeks are 4 apart starting at 1: week 1 + 4 × (n − 1) opens theme n, e.g.
            // week 13 opens Theme04. Any other week goes straight to the inn lobby.
            if (startingWeekNum == 1)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme01PrologueView);
            }
            else if (startingWeekNum == 5)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme02PrologueView);
            }
            else if (startingWeekNum == 9)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme03PrologueView);
            }
            else if (startingWeekNum == 13)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme04PrologueView);
            }
            else if (startingWeekNum == 17)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme05PrologueView);
            }
            else if (startingWeekNum == 21)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme06PrologueView);
            }
            else if (startingWeekNum == 25)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme07PrologueView);
            }
            else if (startingWeekNum == 29)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme08PrologueView);
            }
            else if (startingWeekNum == 33)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme09PrologueView);
            }
            else if (startingWeekNum == 37)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme10PrologueView);
            }
            else if (startingWeekNum == 41)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme11PrologueView);
            }
            else if (startingWeekNum == 45)
            {
                ViewLoader.Instance.LoadView(ViewType.Theme12PrologueView);
            }
            else
            {
                ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
            }
        }
    }

    public void ClickDifficultyEasy()
    {
        _selectedDifficulty = DifficultyType.EASY;
        Confirm();
    }

    public void ClickDifficultyNormal()
    {
        _selectedDifficulty = DifficultyType.NORMAL;
        Confirm();
    }

    public void ClickDifficultyHard()
    {
        _selectedDifficulty = DifficultyType.HARD;
        Confirm();
    }

    private void OnCancel(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // Open popups handle the Cancel key in their own Update, so this view ignores the key
        // while any popup is shown.
        if (PopupBase.Popups.Count > 0)
            return;

        GoBack();
    }
}
