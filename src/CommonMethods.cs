/*
 * Gathers static helpers shared by the lobby, stage and free-mode screens: shuffling and random
 * picks, parsing of turn, percentage, range and either-or parameter strings, rounding rules, cost
 * and worker conversions, lookups into constant tables, confirmation popups, and the ES3 save and
 * load paths. Most stage-facing members first ask StageView whether free mode is on, then read
 * from FM_StageManager or StageManager, so they need that stage state to exist when called. Saving
 * writes slot info, main or weekly data and stage data under slot-numbered keys in one save file,
 * then sets a continue flag. The continue checks read that flag, the slot key and a stored version
 * string, and clear the flag when the versions differ. LoadGame and the stage-failure path read
 * back the same slot keys that SaveGame and the lobby autosave write.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Febucci.UI.Core;

/// <summary>
/// Stateless static class; every member either computes from its arguments or reads and writes the
/// shared manager singletons and the save file, so call order only matters where a save or load is
/// involved.
/// </summary>
public static class CommonMethods
{
    /// <summary>
    /// Passes the week number through to ViewLoader as the view argument, so a new game can open at
    /// a week other than the first.
    /// </summary>
    public static void StartNewGame(int startingWeekNum = 1)
    {
        // The week number reaches the NewGameView through LoadView's extra argument; what that
        // view does with it is decided there.
        ViewLoader.Instance.LoadView(ViewType.NewGameView, startingWeekNum);
    }

    // 셔플 생성기 (Min = 0 / 기본값으로)
    public static int[] MakeRandomNumberList(int maxValue, int randomSeed = 0)
    {
        // Shortcut that fixes the lower bound at 0, so the result is a permutation of 0 ..
        // maxValue-1.
        return MakeRandomNumberList(0, maxValue, randomSeed);
    }

    /// <summary>
    /// Builds an array holding every integer from minValue up to but not including maxValue, each
    /// exactly once, in an order drawn from System.Random. Passing the same non-zero seed gives the
    /// same order every time; a seed of 0 means "use the clock". If maxValue is not greater than
    /// minValue the list stays empty and an empty array is returned, although a smaller maxValue
    /// makes the array size negative, which new int[] rejects.
    /// </summary>
    public static int[] MakeRandomNumberList(int minValue, int maxValue, int randomSeed = 0)
    {
        // Zero is taken as "no seed", so a caller cannot ask for seed 0 itself; the current tick
        // count, cut down to int, is used instead and differs between calls.
        if (randomSeed == 0)
        {
            randomSeed = (int)DateTime.Now.Ticks;
        }

        List<int> intList = new List<int>();
        // Candidate pool; with minValue 2 and maxValue 5 it holds 2, 3, 4 and the result has
        // length 3.
        for (int i = minValue; i < maxValue; i++)
        {
            intList.Add(i);
        }

        int[] resultList = new int[maxValue - minValue];
        System.Random rndIdxMaker = new System.Random(randomSeed);

        int k = 0;
        // Each pass picks a random index among the remaining candidates, writes that value to the
        // next result slot and removes it, so no value repeats and the loop runs exactly maxValue
        // - minValue times.
        while (intList.Count > 0)
        {
            int rndValue = intList[rndIdxMaker.Next(0, intList.Count)];
            resultList[k++] = rndValue;
            // The picked value was just read from the list, so removal succeeds; the break only
            // guards against an endless loop if it ever did not.
            if (!intList.Remove(rndValue))
            {
                break;
            }
        }

        return resultList;
    }

    // UnityEngine.Random
    public static T[] ShuffleArray<T>(T[] array)
    {
        // Shuffles in place with UnityEngine.Random and also returns the same array so the call
        // can be chained. It makes array.Length random swaps between two independently chosen
        // positions, which may be equal; the result depends on Unity's global random state rather
        // than a seed.
        int j;
        int k;
        T tmp;

        for (int i = 0; i < array.Length; i++)
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so j and k are
            // always valid indexes.
            j = UnityEngine.Random.Range(0, array.Length);
            k = UnityEngine.Random.Range(0, array.Length);
            tmp = array[j];
            array[j] = array[k];
            array[k] = tmp;
        }

        return array;
    }

    /// <summary>
    /// Turns a turn-length string ending in a one-letter tag into a turn count. "T" means a plain
    /// turn count, "D" a number of days counted from the current day, and "W" the remainder of the
    /// week. With four turns per day, "1D" on day 2 at turn 9 gives ((2 + 1) * 4) - 9 = 3. A null
    /// string, or one whose last letter is none of the three tags, yields 0.
    /// </summary>
    public static int ConvertStrTurnInfoToInt(string preValue)
    {
        int value = 0;
        if (preValue == null)
        {
            return value;
        }

        // Index of the last character, which holds the tag; everything before it is the number.
        int preValueLen = preValue.Length - 1;

        string tag = preValue.Substring(preValueLen, 1);
        if (tag == "T")
        {
            // Convert.ToInt32 throws FormatException if the part before the tag is not a plain
            // integer.
            value = Convert.ToInt32(preValue.Remove(preValueLen));
        }
        else if (tag == "D")
        {
            int tempValue = Convert.ToInt32(preValue.Remove(preValueLen));
            // Free mode counts turns and days within the week, story mode uses the stage's own
            // counters; the multiplier 4 assumes four turns per day.
            int curTurnCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
            int curDayCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;
            value = ((curDayCount + tempValue) * 4) - curTurnCount;
        }
        else if (tag == "W")
        {
            // Only "0W" is supported; any other week count is logged, and the rest of the week is
            // still returned regardless of the number given.
            if (Convert.ToInt32(preValue.Remove(preValueLen)) != 0)
            {
                Debug.Log("{n}W Is Only Available 0W");
            }

            int curTurnCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
            // Turns left until the week's last turn, e.g. a 20-turn week at turn 13 gives 7.
            value = TurnLenOnWeek - curTurnCount;
            Debug.Log(string.Format("0W -> Current {0}T -> Value {1}T", curTurnCount, value));
        }

        return value;
    }

    /// <summary>
    /// Rounds a double to int according to two signed flags. diffType 1, or any value other than 0
    /// and 2, rounds half away from zero. With diffType 0, a positive bias rounds away from zero
    /// (2.3 -&gt; 3, -2.3 -&gt; -3) and a negative bias truncates toward zero (2.7 -&gt; 2, -2.7
    /// -&gt; -2). diffType 2 swaps those two meanings. A zero bias always falls back to
    /// half-away-from-zero rounding, e.g. 2.5 -&gt; 3 and -2.5 -&gt; -3.
    /// </summary>
    public static int ProcessDecimalPoint(double reference, sbyte diffType, sbyte biasType)
    {
        switch (diffType)
        {
            case 1:
                return (int)Math.Round(reference, MidpointRounding.AwayFromZero);
            case 0:
                if (biasType > 0) //+ -> 절상
                {
                    return (reference >= 0) ? (int)Math.Ceiling(reference) : (int)Math.Floor(reference);
                }
                else if (biasType < 0) //- -> 절하
                {
                    return (reference >= 0) ? (int)Math.Floor(reference) : (int)Math.Ceiling(reference);
                }
                else
                {
                    return (int)Math.Round(reference, MidpointRounding.AwayFromZero); //0 -> 반올림
                }
            case 2:
                if (biasType > 0) //+ -> 절하
                {
                    return (reference >= 0) ? (int)Math.Floor(reference) : (int)Math.Ceiling(reference);
                }
                else if (biasType < 0) //- -> 절상
                {
                    return (reference >= 0) ? (int)Math.Ceiling(reference) : (int)Math.Floor(reference);
                }
                else
                {
                    return (int)Math.Round(reference, MidpointRounding.AwayFromZero); //0 -> 반올림
                }
            default:
                return (int)Math.Round(reference, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// Maps the five worker cost types to the worker type of the same name; every other cost type,
    /// including gold, fame and doubt, gives WorkerType.NONE.
    /// </summary>
    public static WorkerType ConvertCostTypeToWorkerType(CostType costType)
    {
        switch (costType)
        {
            case CostType.WISPIE:
                return WorkerType.WISPIE;
            case CostType.SARA:
                return WorkerType.SARA;
            case CostType.BUTTER:
                return WorkerType.BUTTER;
            case CostType.BAMI:
                return WorkerType.BAMI;
            case CostType.MAY:
                return WorkerType.MAY;
            default:
                return WorkerType.NONE;
        }
    }

    /// <summary>
    /// Reverse of ConvertCostTypeToWorkerType for the same five names; unmatched worker types give
    /// CostType.NONE.
    /// </summary>
    public static CostType ConverWorkerTypeToCostType(WorkerType workerType)
    {
        switch (workerType)
        {
            case WorkerType.WISPIE:
                return CostType.WISPIE;
            case WorkerType.SARA:
                return CostType.SARA;
            case WorkerType.BUTTER:
                return CostType.BUTTER;
            case WorkerType.BAMI:
                return CostType.BAMI;
            case WorkerType.MAY:
                return CostType.MAY;
            default:
                return CostType.NONE;
        }
    }

    // 공용 워커 타입 체크
    public static bool IsWorker(CostType costType)
    {
        // Range test on the enum's integer values, so it depends on WISPIE through MAY being
        // declared together, with no other cost type numbered between them.
        if ((int)CostType.WISPIE <= (int)costType && (int)costType <= (int)CostType.MAY)
        {
            return true;
        }

        return false;
    }

    // 스테프 타입인지 체크하기 - 위스피 재하
    public static bool IsStaffWorker(CostType costType)
    {
        // Same range test starting at SARA, so WISPIE is left out of the staff group as the
        // comment above says; it relies on SARA through MAY being numbered contiguously.
        if ((int)CostType.SARA <= (int)costType && (int)costType <= (int)CostType.MAY)
        {
            return true;
        }

        return false;
    }

    // 스테프 타입인지 체크하기 - 위스피 재하
    public static bool IsStaffWorker(WorkerType workerType)
    {
        // WorkerType version of the same check; WorkerType must keep SARA through MAY contiguous
        // in the same way as CostType.
        if ((int)WorkerType.SARA <= (int)workerType && (int)workerType <= (int)WorkerType.MAY)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fits a label to maxWidth by first trying a smaller font, then squeezing horizontally. For
    /// example, with maxWidth 200 and a measured width of 250 the ratio is 0.8, so the font drops
    /// by 4, the width is measured again and that new ratio becomes the X scale. Below 0.7 the font
    /// drops by 8; between 0.85 and 1 only the scale changes. A label that already fits gets its
    /// scale reset to one.
    /// </summary>
    public static void ShrinkLabelScaleByWidth(UILabel targetLabel, int maxWidth, int defautFontSize)
    {
        // Resetting the font size first makes the width comparison start from the default size, so
        // repeated calls on the same label do not keep shrinking it.
        targetLabel.fontSize = defautFontSize;
        if (targetLabel.width > maxWidth)
        {
            float scaleX = (float)maxWidth / targetLabel.width;
            if (scaleX < 0.7f)
            {
                targetLabel.fontSize = defautFontSize - 8;
                // The ratio is computed again from the label's width after the size change, so the
                // horizontal squeeze only covers what the smaller font did not.
                scaleX = (float)maxWidth / targetLabel.width;
            }
            else if (scaleX < 0.85f)
            {
                targetLabel.fontSize = defautFontSize - 4;
                scaleX = (float)maxWidth / targetLabel.width;
            }

            targetLabel.transform.localScale = new Vector3(scaleX, 1.0f, 1.0f);
        }
        else
        {
            targetLabel.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Checks whether the player can pay costValue of the given kind. Worker costs are delegated to
    /// WorkerManager. Gold is checked against the free-mode gold counter only, and story mode
    /// always passes. Fame and doubt both compare against the chosen camp's current doubt, so a
    /// camp must be given for those; with CampType.NONE or any unlisted cost type the answer is
    /// false.
    /// </summary>
    public static bool HasEnoughCost(CostType costType, int costValue, CampType camp = CampType.NONE)
    {
        switch (costType)
        {
            case CostType.NONE:
                return true;
            case CostType.WISPIE:
            case CostType.SARA:
            case CostType.BUTTER:
            case CostType.BAMI:
            case CostType.MAY:
                // The cost type is converted to its worker type so WorkerManager can look up that
                // worker's available cost.
                return WorkerManager.Instance.HasEnoughWorkerCost(ConvertCostTypeToWorkerType(costType), costValue);
            case CostType.GOLD:
            case CostType.GOLD_BYFAME:
                if (StageView.Instance.IsFreeMode)
                {
                    // Only free mode keeps a gold count here; outside free mode the gold check is
                    // not applied at all.
                    if (InnManagerOnStage.Instance.FM_curGold >= costValue)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            case CostType.FAME:
            case CostType.DOUBT:
                // This log runs on every fame or doubt check, before the camp is examined.
                Debug.Log("의심은 deposit 과정에서 100 이상을 100으로 만들기에 안전장치가 필요하다.");
                if(camp == CampType.MOUNTAIN)
                {
                    if (InnManagerOnStage.Instance.CampStat_Mou.CurDoubt >= costValue)
                    {
                        return true;
                    }
                    return false;
                }
                else if(camp == CampType.SEASIDE)
                {
                    if(InnManagerOnStage.Instance.CampStat_Sea.CurDoubt >= costValue)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            default:
                return false;
        }
    }

    // 파라미터 체크
    public static (bool isPercentage, int value) ConvertSupParamToInt(string parameter)
    {
        // Parses a support parameter that may end in a percent sign. "15%" gives (true, 15) and
        // "15" gives (false, 15). Null or empty text gives (false, 0). Any other text makes
        // Convert.ToInt32 throw FormatException rather than return a default.
        if((parameter??"") == "")
        {
            return (false, 0);
        }

        if(parameter[parameter.Length - 1] == '%')
        {
            // TrimEnd removes every trailing '%', so "15%%" is still read as 15.
            return (true, Convert.ToInt32(parameter.TrimEnd('%')));
        }
        else
        {
            return (false, Convert.ToInt32(parameter));
        }
    }

    // Scope라 난수로 리턴 필요
    public static int ConvertScopeStrParamToInt(string parameter)
    {
        // Reads either a single number or two numbers joined by the scope separator and, for a
        // pair, returns a random integer between them with both ends included. Unlike
        // ConvertSupParamToInt it uses int.TryParse, so unreadable numbers turn into 0 instead of
        // throwing.
        if ((parameter??"") == "")
        {
            Debug.Log("Error: Invalid Scope Param");
            return 0;
        }

        if (!parameter.Contains(DIConstants.SeperatorForScope))
        {
            // TryParse leaves refValue at 0 when the text is not a number, so bad input quietly
            // yields 0.
            int.TryParse(parameter, out int refValue);
            return refValue;
        }

        // 2,Scope
        string[] scopeParam = parameter.Split(DIConstants.SeperatorForScope);
        // Anything other than exactly two parts, such as three values, is logged and treated as 0.
        if(scopeParam.Length != 2)
        {
            Debug.Log("Error: Invalid Scope Param");
            return 0;
        }

        // 범위 난수 값 구하기
        int refValue1;
        int refValue2;
        int.TryParse(scopeParam[0], out refValue1);
        int.TryParse(scopeParam[1], out refValue2);
        // The two ends may come in either order; parts 5 and 2 become min 2 and max 5.
        int minRefValue = (refValue1 < refValue2) ? refValue1 : refValue2;
        int maxRefValue = (refValue1 < refValue2) ? refValue2 : refValue1;
        // The int overload of Random.Range excludes its upper bound, so the + 1 makes max
        // reachable: min 2 and max 5 give 2, 3, 4 or 5.
        return UnityEngine.Random.Range(minRefValue, maxRefValue + 1);
    }

    // Or란 50% 확률로 반환 필요
    public static (int, bool) ConvertOrStrParamToInt(string parameter)
    {
        // Reads either a single number or two numbers joined by the or-separator and returns one
        // of them with equal odds. The bool in the result is true only when the second value was
        // chosen, so callers can tell which side won. A single number always comes back with
        // false, and invalid input gives (0, false).
        if ((parameter??"") == "")
        {
            Debug.Log("Error: Invalid Or Param");
            return (0, false);
        }

        if (!parameter.Contains(DIConstants.SeperatorForOr))
        {
            // Without a separator there is no choice to make; the value is parsed once and always
            // returned with the "first" marker.
            int.TryParse(parameter, out int refValue);
            return (refValue, false);
        }

        // 2/3
        string[] orParam = parameter.Split(DIConstants.SeperatorForOr); 
        // Exactly two alternatives are accepted; more or fewer is logged and returns (0, false).
        if (orParam.Length != 2)
        {
            Debug.Log("Error: Invalid Or Param");
            return (0, false);
        }

        // 범위 난수 값 구하기
        int.TryParse(orParam[0], out int refValue1);
        int.TryParse(orParam[1], out int refValue2);
        // Range(0, 100) yields 0 to 99, so values 0 to 49 (half of the 100 outcomes) pick the
        // first alternative.
        if (UnityEngine.Random.Range(0, 100) < 50)
        {
            return (refValue1, false);
        }
        else
        {
            return (refValue2, true);
        }
    }

    // 스테이지 화면에서 로비 화면으로 전환
    public static void ReturnToLobbyView(Action actionClose)
    {
        // Asks for confirmation before leaving the stage for the lobby. All texts come from
        // localization keys, and the OK button reuses the title key. Cancelling does nothing, so
        // actionClose only runs after an OK.
        string popupTitle = Localization.Get("STRSYS_UI_QUICKLOAD_RETURN_LOBBY");
        string popupDesc = Localization.Get("STRSYS_UI_QUICKLOAD_RETURN_LOBBY_DESC");
        string popupDescsub = Localization.Get("STRSYS_UI_BACKTITLE_DESC_SUB");
        string okBtnText = Localization.Get("STRSYS_UI_QUICKLOAD_RETURN_LOBBY");
        string cancelBtnText = Localization.Get("STRSYS_UI_COMMON_CANCEL");

        OkCancelPopup.ShowWithDescsub(
            popupTitle,
            popupDesc, popupDescsub, okBtnText, cancelBtnText,
            delegate (PopupResultType result)
            {
                // On OK the saved game in slot 0 is reloaded first, then the caller's close action
                // runs, then the lobby view loads, so the lobby opens on the reloaded data rather
                // than the stage's current state.
                if (result == PopupResultType.Ok)
                {
                    // 스테이지 시작상태로 다시 로드하기
                    LoadGameWhenStageFailed();
                    actionClose?.Invoke();
                    ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
                }
            }
        );
    }

    /// <summary>
    /// Asks for confirmation before going back to the title screen. isOnStage picks both the
    /// wording and whether the stage is saved first; the close action and the title view only
    /// follow an OK.
    /// </summary>
    public static void ReturnToTitleView(bool isOnStage, Action actionClose)
    {
        string popupTitle = Localization.Get("STRSYS_UI_BACKTITLE_TITLE");
        string popupDesc = isOnStage ? Localization.Get("STRSYS_UI_BACKTITLE_ONSTAGE_DESC_MAIN") : Localization.Get("STRSYS_UI_BACKTITLE_DESC_MAIN");
        string popupDescsub = isOnStage ? Localization.Get("STRSYS_UI_BACKTITLE_ONSTAGE_DESC_SUB") : Localization.Get("STRSYS_UI_BACKTITLE_DESC_SUB");
        string okBtnText = Localization.Get("STRSYS_UI_BACKTITLE_DESC_OK");
        string cancelBtnText = Localization.Get("STRSYS_UI_COMMON_CANCEL");

        OkCancelPopup.ShowWithDescsub(
            popupTitle,
            popupDesc, popupDescsub, okBtnText, cancelBtnText,
            delegate (PopupResultType result)
            {
                if (result == PopupResultType.Ok)
                {
                    // 일단 세이브하고 가자
                    Debug.Log("스테이지 데이터 세이브하기");
                    // Only a stage has progress to save here; SaveGameForStage itself returns
                    // without saving in free mode.
                    if (isOnStage)
                    {
                        SaveGameForStage();
                    }
                    actionClose?.Invoke();
                    ViewLoader.Instance.LoadView(ViewType.TitleView);
                }
            }
        );
    }

    /// <summary>
    /// Shows a quit popup with a negative-style cancel button; only the OK result reaches
    /// Application.Quit, which Unity ignores in the editor.
    /// </summary>
    public static void QuitGame()
    {
        string popupTitle = Localization.Get("STRSYS_UI_QUIT_TITLE");
        string popupDesc = Localization.Get("STRSYS_UI_QUIT_DESC");
        string okBtnText = Localization.Get("STRSYS_UI_QUIT_OK");
        string cancelBtnText = Localization.Get("STRSYS_UI_COMMON_CANCEL");

        OkCancelPopup.ShowWithNegativeBtn(
            popupTitle,
            popupDesc, okBtnText, cancelBtnText,
            delegate (PopupResultType result)
            {
                if (result == PopupResultType.Ok)
                {
                    // 게임 종료
                    Application.Quit();                    
                }
            }
        );
    }

    // tileRow:: 1 ~ 12 로 제한
    public static void TiltCameraToRow(int tileRow)
    {
        // Clamps the row to 1 through 12, e.g. 0 becomes 1 and 15 becomes 12, before asking the
        // tile map for that row.
        tileRow = (tileRow < 1) ? 1 : tileRow;
        tileRow = (tileRow > 12) ? 12 : tileRow;

        // 이동할 타일의 월드 위치값 구하기
        Vector3 tilePosition = (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap).GetTile(
            CampType.MOUNTAIN, new TileIndex(tileRow, 0)).transform.position;

        // 카메라 틸트 시키기 - 포커싱하기
        UnityEngine.Object.FindObjectOfType<CameraControl>().TiltForcingCamera(tilePosition, 0.3f);
    }

    /// <summary>
    /// Looks up a tip ratio in a two-row table, with row 1 used when the unit gives more tips and
    /// row 0 otherwise, and the column taken from the grade's integer value. A grade outside the
    /// table's columns, negative included, is caught and returns the row 0, column 0 entry instead.
    /// </summary>
    public static float GetTipRatioByGrade(CharacterGrade grade, bool HasMoreTip)
    {
        try
        {
            return DIConstants.UnitTipRatio[(HasMoreTip ? 1 : 0), (int)grade];
        }
        catch (IndexOutOfRangeException)
        {
            return DIConstants.UnitTipRatio[0, 0];
        }
    }

    /// <summary>
    /// Same lookup on the one-dimensional fame ratio table; a grade whose integer value is outside
    /// the table falls back to its first entry.
    /// </summary>
    public static float GetFameRatioByGrade(CharacterGrade grade)
    {
        try
        {
            return DIConstants.UnitFameRatio[(int)grade];
        }
        catch (IndexOutOfRangeException)
        {
            return DIConstants.UnitFameRatio[0];
        }
    }

    /// <summary>
    /// Returns the highest fame tier allowed for the current chapter. Chapter 1 or lower gives
    /// WOOD, 2-3 BRONZE, 4-6 SILVER, 7-10 GOLD and 11 or above PLATINUM. On the stage in free mode
    /// the chapter comes from DIConstants.CurDoneChap; everywhere else it is the recorded theme
    /// number.
    /// </summary>
    public static FameTier GetTierLimitAtThisTheme
    {
        get
        {
            int curChapNum;
            if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
            {
                curChapNum = StageView.Instance.IsFreeMode ? (int)DIConstants.CurDoneChap : RecordDataManager.Instance.CurThemeNum;
            }
            else
            {
                curChapNum = RecordDataManager.Instance.CurThemeNum;
            }

            if (curChapNum <= 1)
            {
                return FameTier.WOOD;
            }
            else if (curChapNum <= 3)
            {
                return FameTier.BRONZE;
            }
            else if (curChapNum <= 6)
            {
                return FameTier.SILVER;
            }
            else if(curChapNum <= 10)
            {
                return FameTier.GOLD;
            }
            return FameTier.PLATINUM;
        }
    }

    // 71시 - Fame Tier 이름 정의
    
    public static string GetFameTierTitle(FameTier refFameTier, CampType camp)
    {
        // Picks the localized tier title for the camp. MOUNTAIN uses the M keys and every other
        // camp, NONE included, uses the S keys. A tier not listed falls through to the wood title
        // for that camp.
        switch (refFameTier)
        {
            case FameTier.WOOD:
                return (camp == CampType.MOUNTAIN) ? Localization.Get("fTier_name_M1_wood") : Localization.Get("fTier_name_S1_wood");
            case FameTier.BRONZE:
                return (camp == CampType.MOUNTAIN) ? Localization.Get("fTier_name_M2_bronze") : Localization.Get("fTier_name_S2_bronze");
            case FameTier.SILVER:
                return (camp == CampType.MOUNTAIN) ? Localization.Get("fTier_name_M3_silver") : Localization.Get("fTier_name_S3_silver");
            case FameTier.GOLD:
                return (camp == CampType.MOUNTAIN) ? Localization.Get("fTier_name_M4_gold") : Localization.Get("fTier_name_S4_gold");
            case FameTier.PLATINUM:
                return (camp == CampType.MOUNTAIN) ? Localization.Get("fTier_name_M5_platinum") : Localization.Get("fTier_name_S5_platinum");
        }

        return (camp == CampType.MOUNTAIN) ? Localization.Get("fTier_name_M1_wood") : Localization.Get("fTier_name_S1_wood");
    }

    /// <summary>
    /// Converts a total of experience points into a level using AbilExpTable, which must be sorted
    /// ascending for Array.BinarySearch to work. Level n means the total has reached table entry
    /// n-1. Zero or negative totals are level 1.
    /// </summary>
    public static int GetAbilityLV(int sumExps)
    {
        int result;
        if (sumExps <= 0)
        {
            result = 1;
        }
        else
        {
            // BinarySearch returns the index of an exact match, or the bitwise complement of the
            // index of the first larger entry when there is none.
            int idx = Array.BinarySearch(DIConstants.AbilExpTable, sumExps);
            if(idx >=0)
            {
                // An exact hit on entry idx means that threshold was just reached, so the level is
                // idx + 1. With a table starting 0, 10, 30, a total of 10 matches index 1 and
                // gives level 2.
                result = idx + 1;
            }
            else
            {
                // ~idx is the index of the first entry above the total, which equals the level.
                // With the same table a total of 20 gives ~idx = 2, level 2. A total beyond the
                // last entry gives the table length as the level.
                result = ~idx;
            }
        }
        return result;
    }

    /// <summary>
    /// Splits a total of experience into level, progress within that level, and the size of that
    /// level. The third value is the gap between this level's threshold and the next, not what is
    /// still missing. With a table starting 0, 10, 30, a total of 20 gives level 2, prevThreshold
    /// 10, next 30, so (2, 10, 20).
    /// </summary>
    public static (int curLV, int curLVExp, int leftExp) GetAbilityInfos(int sumExps)
    {
        int calculatedLV = GetAbilityLV(sumExps);

        // 경험치 구하기
        int sumExpsOfPrevLevel = DIConstants.AbilExpTable[calculatedLV - 1];

        int TotalExpOfCalculatedLV;
        // At the top level there is no next entry, so the last threshold is used and the level
        // size becomes 0.
        if (calculatedLV >= DIConstants.AbilExpTable.Length)
        {
            TotalExpOfCalculatedLV = DIConstants.AbilExpTable[DIConstants.AbilExpTable.Length - 1];
        }
        else
        {
            TotalExpOfCalculatedLV = DIConstants.AbilExpTable[calculatedLV];
        }

        TotalExpOfCalculatedLV -= sumExpsOfPrevLevel;

        return (calculatedLV, sumExps - sumExpsOfPrevLevel, TotalExpOfCalculatedLV);
    }

    // LOBBY or STAGE Only USE
    public static bool HasEnoughAbilityLV(AbilityType abilType, int needAbilLV)
    {
        // Works only in the stage or the inn lobby, because the current levels are read from
        // InnManagerOnStage on the stage and from the lobby's inn status in the lobby. Any other
        // view logs a warning and answers false. AbilityType.NONE always passes, while an unlisted
        // ability type fails.
        ViewType curView = ViewLoader.Instance.CurrentViewType;
        if(curView != ViewType.StageView && curView != ViewType.InnLobbyView)
        {
            Debug.LogWarning("HasEnoughAbilityLV - Only Stage View or LobbyView");
            return false;
        }

        int curAbilLV;
        switch (abilType)
        {
            case AbilityType.OPERATION:
                curAbilLV = (curView == ViewType.StageView) ? InnManagerOnStage.Instance.CurAbility_OperLV : LobbyManager.Instance.InnStatus.CurAbility_OperLV;
                break;
            case AbilityType.SERVICE:
                curAbilLV = (curView == ViewType.StageView) ? InnManagerOnStage.Instance.CurAbility_ServLV : LobbyManager.Instance.InnStatus.CurAbility_ServLV;
                break;
            case AbilityType.FOOD:
                curAbilLV = (curView == ViewType.StageView) ? InnManagerOnStage.Instance.CurAbility_FoodLV : LobbyManager.Instance.InnStatus.CurAbility_FoodLV;
                break;
            case AbilityType.NONE:
                return true;
            default:
                return false;
        }

        // A requirement equal to the current level counts as met.
        return (needAbilLV <= curAbilLV) ? true : false;
    }

    // 간단하게 산술한 룸 용량
    public static double GetReferenceCapacity(int facilCount, int roomCapSum)
    {
        // Splits a total room capacity evenly over 1 to 9 facilities using rounded reciprocals,
        // e.g. 3 facilities and a sum of 12 give 12 * 0.3333 = 3.9996. Counts of 0, negatives and
        // anything above 9 give 0.
        switch (facilCount)
        {
            case 1:
                return roomCapSum;
            case 2:
                return roomCapSum * 0.5;
            case 3:
                return roomCapSum * 0.3333;
            case 4:
                return roomCapSum * 0.25;
            case 5:
                return roomCapSum * 0.2;
            case 6:
                return roomCapSum * 0.1667;
            case 7:
                return roomCapSum * 0.1428;
            case 8:
                return roomCapSum * 0.125;
            case 9:
                return roomCapSum * 0.1111;
            default:
                return 0;
        }
    }

    /// <summary>
    /// True only during the night period while the phase manager is in the WrapupData phase,
    /// meaning the wrap-up at night needs the correction noted below; the period comes from the
    /// free-mode or story stage manager.
    /// </summary>
    public static bool IsNeedToIncludeUncollected
    {
        get
        {
            PeriodOfDay curPeriod = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;

            // 밤에 윕업시 보정하고 들어가자.
            if (curPeriod == PeriodOfDay.NIGHT && PhaseManager.Instance.CurrentType == PhaseType.WrapupData)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Theme info UIDs are the theme number plus 101000, e.g. theme 3 reads UID 101003. An unknown
    /// UID falls back to 101001, which is theme 1 under the same rule; if that is also absent the
    /// result is null.
    /// </summary>
    public static ThemeInfoData GetThemeInfoData(int themeNo)
    {
        int themeThemaUID = themeNo + 101000;
        ThemeInfoData themeInfoData = TableDataManager.Instance.FindThemeInfoData(themeThemaUID);
        if (themeInfoData == null)
        {
            themeThemaUID = 101001;
            themeInfoData = TableDataManager.Instance.FindThemeInfoData(themeThemaUID);
        }

        return themeInfoData;
    }

    // 주차 번호와 주차 진행도 컨버터 - 컴보에서 사용하기 위해
    public static WeekProgress ConvertWeekNumToProgress(int weeklyNum)
    {
        // Maps week numbers 1 to 4 to their week progress values and 5 to DONE; 0, negatives and
        // anything above 5 count as NOT_BEGIN.
        switch (weeklyNum)
        {
            case 1:
                return WeekProgress.WEEK1;
            case 2:
                return WeekProgress.WEEK2;
            case 3:
                return WeekProgress.WEEK3;
            case 4:
                return WeekProgress.WEEK4;
            case 5:
                return WeekProgress.DONE;
            default:
                return WeekProgress.NOT_BEGIN;
        }
    }

    /// <summary>
    /// Returns the enum member's own integer value for WEEK1 through WEEK4, so it gives the week
    /// number only as long as those members are numbered to match; DONE, NOT_BEGIN and anything
    /// outside that range give 0.
    /// </summary>
    public static int ConvertWeekProgressToNum(WeekProgress weekProgress)
    {
        if ((int)WeekProgress.WEEK1 <= (int)weekProgress && (int)weekProgress <= (int)WeekProgress.WEEK4)
        {
            return (int)weekProgress;
        }
        return 0;
    }

    // 67시 - PT 기초 능력치 롤링
    public static AbilityType GetRandomAbilType
    {
        // Range(0, 3) with int bounds yields 0, 1 or 2, each mapped to one of the three abilities;
        // the NONE branch is only there for the switch to be complete.
        get
        {
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    return AbilityType.OPERATION;
                case 1:
                    return AbilityType.SERVICE;
                case 2:
                    return AbilityType.FOOD;
                default:
                    return AbilityType.NONE;
            }
        }
    }

    public static string GetToastMSGForWorkerCostError(WorkerType workerType)
    {
        // FindStaff may return null; then the lifted comparison null != 0 is true, so a missing
        // staff member is reported as busy rather than out of action points.
        bool hasEnoughWrokerAP = WorkerManager.Instance.FindStaff(workerType)?.CurAP != 0;
        switch (workerType)
        {
            case WorkerType.WISPIE:
                return Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGH_WISP"); //"푸딩이 스킬 사용 횟수가 부족합니다."
            case WorkerType.SARA:
                // For staff workers, non-zero AP means the worker exists but cannot act now, so
                // the "is busy" text is shown; zero AP shows the "not enough AP" text.
                return (hasEnoughWrokerAP) ? Localization.Get("STRSYS_UI_TOASTMSG_ERROR_ISBUSY_SARA") : Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGHAP_SARA");
            case WorkerType.BUTTER:
                return (hasEnoughWrokerAP) ? Localization.Get("STRSYS_UI_TOASTMSG_ERROR_ISBUSY_BUTTER") : Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGHAP_BUTTER");
            case WorkerType.BAMI:
                return (hasEnoughWrokerAP) ? Localization.Get("STRSYS_UI_TOASTMSG_ERROR_ISBUSY_BAMI") : Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGHAP_BAMI");
            case WorkerType.MAY:
                return (hasEnoughWrokerAP) ? Localization.Get("STRSYS_UI_TOASTMSG_ERROR_ISBUSY_MAY") : Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGHAP_MAY");
            default:
                return Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGH_COMMONWORKER");
        }
    }

    // 67시 - L10N용 Month 네임 구하기
    public static string GetMonthNameL10N(int monthNum)
    {
        // The "00" format pads the month to two digits, so month 3 reads the key ending MONTH03
        // and month 11 the key ending MONTH11.
        return Localization.Get($"STRSYS_UI_TERM_MONTH{monthNum:00}");
    }

    // 67시 - 주차 번호를 코드에서 구하기
    public static int ConvertChapNumToMonthNum(int chapNum)
    {
        // Chapter numbers are offset by two months and wrapped once past 12: chapter 1 gives month
        // 3, chapter 10 gives 12 and chapter 11 gives 1. The wrap is applied only once, so
        // chapters above 22 stay above 12.
        int monthNum = chapNum + 2;
        if(monthNum > 12)
        {
            monthNum -= 12;
        }
        return monthNum;
    }

    // 67시 - 기숙사 슈트 쪼개기 여부
    public static bool IsSplitIntoRoomInDormitory
    {
        // Outside the stage the answer depends only on the recorded theme being above 4. On the
        // stage, free mode always answers false and story mode uses the same theme test.
        get
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
            {
                return (RecordDataManager.Instance.CurThemeNum > 4) ? true : false;
            }

            return (StageView.Instance.IsFreeMode == false && RecordDataManager.Instance.CurThemeNum > 4) ? true : false;
        }
    }

    // 67시 - 반대 캠프 정보 획득
    public static int FindOpponentCamp(int campTypeNum)
    {
        // Works on camp enum values as ints: mountain and seaside swap, and any other value, INN
        // included, gives NONE.
        if(campTypeNum == (int)(CampType.MOUNTAIN))
        {
            return (int)CampType.SEASIDE;
        }
        else if(campTypeNum == (int)(CampType.SEASIDE))
        {
            return (int)(CampType.MOUNTAIN);
        }
        return (int)CampType.NONE;
    }

    // 67시 - 캐릭 진행도에 따른 룸 추천 배율
    public static int[] GetRoomWeightsByUnitGrade(int intGrade)
    {
        // Copies row intGrade of the weight table into a new array. The array has room for four
        // weights, so the table's second dimension must not exceed 4; with fewer columns the
        // remaining slots stay 0. intGrade must be a valid row of that table.
        int[] roomWeghits = new int[4];
        for(int i = 0; i < DIConstants.Weights_FindRoomByUnitGrade.GetLength(1); i++)
        {
            roomWeghits[i] = DIConstants.Weights_FindRoomByUnitGrade[intGrade, i];
        }
        return roomWeghits;
    }

    // 74시 - 의심 게이지 상태 표현
    public static DoubtState GetDoubtState(int curDoubtValue, int curDoubtMax)
    {
        // Integer percentage of the maximum, e.g. 45 of 60 gives 75, then compared with the safe
        // and alert limits, each limit inclusive. curDoubtMax must not be 0, or the division
        // throws DivideByZeroException.
        int curDoubtRate = (curDoubtValue * 100) / curDoubtMax;
        if (curDoubtRate <= DIConstants.DoubtRateSafeMax)
        {
            return DoubtState.SAFE;
        }
        else if (curDoubtRate <= DIConstants.DoubtRateAlertMax)
        {
            return DoubtState.ALERT;
        }
        return DoubtState.DANGER;
    }

    public static string GetL10N_DoubtState(DoubtState doubtState)
    {
        // SAFE and any unlisted state share the safe text, so only ALERT and DANGER get their own
        // wording.
        switch (doubtState)
        {
            case DoubtState.ALERT:
                return Localization.Get("STRSYS_UI_TERM_DOUBT_ALERT");
            case DoubtState.DANGER:
                return Localization.Get("STRSYS_UI_TERM_DOUBT_DANGER");
            case DoubtState.SAFE:
            default:
                return Localization.Get("STRSYS_UI_TERM_DOUBT_SAFE");
        }
    }

    /// <summary>
    /// Maps each specific facility subtype, in either camp's version, to a fixed position index
    /// shared by both camps: cafe 0, tavern 1, training 2, first bistro 3, second bistro 4, shop 5.
    /// Any other subtype returns -1, which callers have to treat as "no position".
    /// </summary>
    public static int GetRelatedTilePosBySpecFacilSubType(FacilitySubType specFacilSubType)
    {
        switch (specFacilSubType)
        {
            // 카페
            case FacilitySubType.F_CAFE_M1:
            case FacilitySubType.F_CAFE_M2:
            case FacilitySubType.F_CAFE_M3:
            case FacilitySubType.F_CAFE_S1:
            case FacilitySubType.F_CAFE_S2:
            case FacilitySubType.F_CAFE_S3:
                return 0;
            // 파식점
            case FacilitySubType.F_TAVERN_M1:
            case FacilitySubType.F_TAVERN_M2:
            case FacilitySubType.F_TAVERN_M3:
            case FacilitySubType.F_TAVERN_S1:
            case FacilitySubType.F_TAVERN_S2:
            case FacilitySubType.F_TAVERN_S3:
                return 1;
            // 트레이닝
            case FacilitySubType.F_TRAIN_M1:
            case FacilitySubType.F_TRAIN_M2:
            case FacilitySubType.F_TRAIN_S1:
            case FacilitySubType.F_TRAIN_S2:
                return 2;
            // 비날
            case FacilitySubType.F_BISTRO1_M1:
            case FacilitySubType.F_BISTRO1_M2:
            case FacilitySubType.F_BISTRO1_S1:
            case FacilitySubType.F_BISTRO1_S2:
                return 3;
            // 비스트로2
            case FacilitySubType.F_BISTRO2_M1:
            case FacilitySubType.F_BISTRO2_M2:
            case FacilitySubType.F_BISTRO2_M3:
            case FacilitySubType.F_BISTRO2_S1:
            case FacilitySubType.F_BISTRO2_S2:
                return 4;
            // 옵션상점
            case FacilitySubType.F_SHOP_M1:
            case FacilitySubType.F_SHOP_M2:
            case FacilitySubType.F_SHOP_M3:
            case FacilitySubType.F_SHOP_S1:
            case FacilitySubType.F_SHOP_S2:
            case FacilitySubType.F_SHOP_S3:
                return 5;
        }
        return -1; // Unknown 
    }

    // Flock FX가 새가 되는지 구하기
    public static bool IsFlock_SupFX(int intSupFxType)
    {
        // The integer is taken as a SupportType value; only the mountain and seaside flock types
        // count.
        SupportType checkSupType = ((SupportType)intSupFxType);
        if(checkSupType == SupportType.I_FLOCK_M || checkSupType == SupportType.I_FLOCK_S)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Builds an effect ID of the form name, separator, two-digit turn with a T, separator, tile
    /// ID. Without a parent skill the name is NoSkillTag and the turn is 0, giving "00T". In free
    /// mode the turn counter used is the whole-run total, unlike CurTurnCount, which uses the week
    /// count.
    /// </summary>
    public static string MakeGenID_MSE(MoveSkill parentMoveSkill, string tileID)
    {
        string newSkillUName;
        char deliminator = DIConstants.SeperatorForSlash;
        int curTurnCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;
        if (parentMoveSkill == null)
        {
            newSkillUName = DIConstants.NoSkillTag;
            curTurnCount = 0;
        }
        else
        {
            newSkillUName = parentMoveSkill.UName;
            // AreaDuration minus RemainedTurnForArea is how many turns the area has already
            // lasted, so subtracting it gives the turn it was created: turn 10 with duration 3 and
            // 1 turn left gives 8, written "08T". D2 only pads, so turns of 100 or more take three
            // digits.
            curTurnCount -= (parentMoveSkill.AreaDuration - parentMoveSkill.RemainedTurnForArea); // 앞에 몇턴차이로 생성된건지 결과를 보려고 넣었는디
        }
        
        // 스킬 번호 구하기
        return $"{newSkillUName}{deliminator}{curTurnCount:D2}T{deliminator}{tileID}";
    }

    /// <summary>
    /// Overload for effects tied to a whole camp; the camp's enum name stands in for the tile ID,
    /// e.g. MOUNTAIN.
    /// </summary>
    public static string MakeGenID_MSE(MoveSkill parentMoveSkill, int intCampType)
    {
        string newTileID = $"{((CampType)(intCampType))}";
        return MakeGenID_MSE(parentMoveSkill, newTileID);
    }

    // 67시 - 인 스킬 구하기
    public static string MakeGenID_Inn(string keyword)
    {
        // Inn-skill IDs follow the same name/turn/target layout, with NoSkillTag, an underscore
        // and the keyword as the name and the INN camp name as the target; the turn is the current
        // one, with no back-dating.
        char deliminator = DIConstants.SeperatorForSlash;
        int curTurnCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;
        return $"{DIConstants.NoSkillTag}_{keyword}{deliminator}{curTurnCount:D2}T{deliminator}{CampType.INN}";
    }

    // 71시 - 캐릭터 모드일때만 사라가 내부에 있는지 체크 / 0:FIRST || 1:NORMAL
    public static bool IsSaraIndoor
    {
        // Sara counts as indoors only in the NORMAL state; if no Sara worker exists, the answer is
        // false.
        get
        {
            Worker workerSara = WorkerManager.Instance.Workers.Find(x => x.WorkerType == WorkerType.SARA);
            if(workerSara == null)
            {
                return false;
            }
            return (workerSara.WorkerState == WorkerState.NORMAL);
        }
    }

    // 71시 - 캐릭터 모드일때만 파밍이 내부에 있는지 체크 / 0:FIRST || 1:NORMAL
    public static bool IsBamiIndoor
    {
        // Same check for Bami: indoors only in NORMAL, false when no Bami worker exists.
        get
        {
            Worker workerBami = WorkerManager.Instance.Workers.Find(x => x.WorkerType == WorkerType.BAMI);
            if (workerBami == null)
            {
                return false;
            }
            return (workerBami.WorkerState == WorkerState.NORMAL);
        }
    }

    // 71시 - 지망 FX 인지 확인
    public static bool IsRelatedWantToEnterForUnit(int intSupType)
    {
        // The integer is read as a SupportType; the five listed unit effects affect a unit's wish
        // to enter, every other type gives false.
        SupportType checkSupType = ((SupportType)intSupType);
        switch (checkSupType)
        {
            case SupportType.U_ATTR_UP:
            case SupportType.U_NOSTAY:
            case SupportType.U_MUSTENTER:
            case SupportType.U_SUITE:
            case SupportType.U_WANNABUY_AE:
                return true;
        }
        return false;
    }

    // 71시 - FX 이름을 무브 스킬 UName으로 찾기
    public static string FindSupFXNameByMseUName(string mseUName)
    {
        // The null-conditional returns null when no move-skill effect row has this UName, so
        // callers must handle a null name.
        string supFXname = TableDataManager.Instance.FindMoveSkillEffectData(mseUName)?.supFxName;
        return supFXname;
    }

    // 71시 - 새로운 스킬그룹과 지역 스킬 효과 타입(move / battle) 으로 모자란 사용자 AP 보충하기
    public static void RecoverStaffAPByRequiredUseSkill(int intSkillGroup, bool isMoveSkill)
    {
        // Finds the first move or battle skill with the given group ID and, if it costs a staff
        // worker's AP and that worker has less than the cost, tops the worker up by exactly the
        // shortfall. Example: cost 3 with 1 AP left recovers 2. A missing skill, a non-staff cost
        // or enough AP already are logged and change nothing.
        int requiredAP, needAPforRecover;
        CostType checkCost;
        if (isMoveSkill)
        {
            MoveSkill needMSK = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == intSkillGroup);
            // -1 marks "skill not found", since the null-coalescing turns a missing skill into -1;
            // a found skill always gets its real cost here.
            requiredAP = needMSK?.CostValue ?? -1;
            checkCost = needMSK == null ? CostType.NONE : needMSK.CostType;
        }
        else
        {
            BattleSkill needBSK = SkillManager.Instance.BattleSkills.Find(x => x.GroupID == intSkillGroup);
            requiredAP = needBSK?.CostValue ?? -1;
            checkCost = needBSK == null ? CostType.NONE : needBSK.CostType;
        }

        if (requiredAP == -1)
        {
            Debug.Log("Error - Not Found TargetSkill");
            return;
        }

        if (!IsStaffWorker(checkCost))
        {
            Debug.Log("Error - Only Available With Staff");
            return;
        }

        // Despite its name this variable holds the worker's current AP; FindStaff here takes the
        // cost type directly.
        needAPforRecover = WorkerManager.Instance.FindStaff(checkCost).CurAP;

        if (needAPforRecover < requiredAP)
        {
            WorkerManager.Instance.RecoverStaffsActionPoint((int)(ConvertCostTypeToWorkerType(checkCost)), requiredAP - needAPforRecover);
        }
        else
        {
            Debug.Log("Error - Has Enough AP, No Need to Recover");
            return;
        }
    }

    // 71시 - 양쪽 캠프 턴별 스폰 테이터를 읽어서 스폰 가능여부 체크 (1.턴당 로드하려는 시퀼수 / 2.맘대로 스폰할 수 있는 수))
    public static int GetSpawnableCountByMSE(int intCamp, int targetTurnCount)
    {
        // Returns how many more spawns fit on the given 1-based turn for a camp: the tile count of
        // row 0 minus the spawns already scheduled for that turn. Mountain reads the forest table
        // and every other camp the seaside table. The result can be negative if a turn is
        // overfilled, and targetTurnCount must be at least 1 because it is used as turn - 1.
        List<CharacterSpawnData>[] spawnTimeTable = (intCamp == (int)CampType.MOUNTAIN) ? SpawnManager.Instance.SpawnTimeTable_Forest : SpawnManager.Instance.SpawnTimeTable_Seaside;
        // Turns up to the table length are allowed, since turn n reads index n - 1.
        if(targetTurnCount > spawnTimeTable.Length)
        {
            Debug.Log("Target Turn Must Less Then Table Length");
            return 0;
        }
        return StageTileConfig.Instance.numOfTilesPerRow[0] - spawnTimeTable[targetTurnCount - 1].Count;
    }

    /// <summary>
    /// True only while the collection view is the current view.
    /// </summary>
    public static bool IsCollectionView
    {
        get
        {
            return ViewLoader.Instance.CurrentViewType == ViewType.CollectionView;
        }
    }

    /// <summary>
    /// Turn counter within the week in free mode, or the stage's turn count in story mode;
    /// RemainedTurnOnWeek and the "W" tag rely on it.
    /// </summary>
    public static int CurTurnCount
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        }
    }

    /// <summary>
    /// Current period of day, read from whichever stage manager matches the mode.
    /// </summary>
    public static PeriodOfDay CurPeriod
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
        }
    }

    /// <summary>
    /// Length of the current week in turns; free mode keeps it per week, story mode uses the
    /// stage's whole turn length.
    /// </summary>
    public static int TurnLenOnWeek
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnLenOnWeek : StageManager.Instance.WholeTurnLength;
        }
    }

    /// <summary>
    /// Turns still left in the week, e.g. a 20-turn week at turn 13 leaves 7.
    /// </summary>
    public static int RemainedTurnOnWeek
    {
        get
        {
            return TurnLenOnWeek - CurTurnCount;
        }
    }

    /// <summary>
    /// Day index within the week, taken from the stage manager matching the mode.
    /// </summary>
    public static int CurDayCount
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;
        }
    }

    /// <summary>
    /// Fixed at 20 and not read from any table.
    /// </summary>
    public static int MaxTurnCount
    {
        get
        {
            return 20;
        }
    }

    /// <summary>
    /// Theme info for the current mode: the free-mode theme on a free-mode stage, otherwise the
    /// recorded story theme.
    /// </summary>
    public static ThemeInfo CurThemeInfo
    {
        get
        {
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        }
    }

    #region 프리모드 이어하기 세이브

    // 90시 - 프리모드 이어하기 연동 플래그 변경
    public static void SetContinuableFmFlag(bool value)
    {
        // Stores the free-mode continue flag in the shared save file; HasContinuableFreemode reads
        // it back. A null key constant falls back to an empty string.
        string dataPath_ForFreeMode = DIConstants.SaveFilePath;
        ES3.Save(DIConstants.SaveKeyForContinueFM ?? "", value, dataPath_ForFreeMode);
    }

    // 86시 - 자유 모드 저장하기
    public static void SaveGameForFreeMode()
    {
        // Writes the free-mode run under the free-mode slot number: slot info, a weekly record and
        // the stage data, each under its own prefixed key. The continue flag is set only after all
        // three saves have run, so an exception in any of them leaves the flag as it was. It does
        // nothing outside free mode.
        if (StageView.Instance.IsFreeMode == false)
        {
            return;
        }

        string dataPath_ForFreeMode = DIConstants.SaveFilePath;
        // Keys are a prefix plus the slot number padded to two digits, the same scheme the story
        // saves use with their own prefixes.
        string slotKey_slotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{DIConstants.FreemodeSlotNumber:D2}";
        string slotKey_weeklyData = $"{DIConstants.SaveKeyPrefix_weeklyDataFM}{DIConstants.FreemodeSlotNumber:D2}";
        string slotKey_stageData = $"{DIConstants.SaveKeyPrefix_stageDataFM}{DIConstants.FreemodeSlotNumber:D2}";

        // 1. 슬롯정보 주차별 슬롯정보 취합하기
        SaveSlotInfo saveSlotInfo = new SaveSlotInfo
        {
            curWeek = FM_StageManager.Instance.CurWeek,
            curWeekTitleKey = TableDataManager.Instance.FindWeekInitDataForFM(FM_StageManager.Instance.CurWeekInitData.uid).strTitle,
            timeInfo = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"),
            isFreeMode = true
        };

        // Version tag saved with the weekly record; HasContinuableFreemode compares it with the
        // current value and rejects mismatched saves.
        VerInfoMigration strCurTM = DIConstants.CurVerInfoM_FM;

        int[] uids = FM_StageManager.Instance.CurFmThemeInfo.GetCurWeekUIDs;
        int spawnNumsOnWeekMou = FM_StageManager.Instance.GetSpawnNumOnWeek(CampType.MOUNTAIN);
        int spawnNumsOnWeekSea = FM_StageManager.Instance.GetSpawnNumOnWeek(CampType.SEASIDE);

        byte curDifficulty = (byte)FM_StageManager.Instance.Difficulty;
        short q_uid = FM_StageManager.Instance.DefaultQUidOnWeek;

        byte curWeekTotal = (byte)FM_StageManager.Instance.CurWeek;
        short curTurnTotal = (short)FM_StageManager.Instance.TurnCountTotal;

        int[] upgradedWrUids = FM_StageManager.Instance.GetUpgradedWrUids;
        int[] beUpgradedSkillIDs = FM_StageManager.Instance.GetBeUpgradedSkillUID;

        int curTotalVisitorsCount_Mou = FM_StageManager.Instance.TotalVisitCount_Mou_LastWeek;
        int curTotalVisitorsCount_Sea = FM_StageManager.Instance.TotalVisitCount_Sea_LastWeek;
        int curTotalBattleCount = FM_StageManager.Instance.TotalNumberOfBattles_LastWeek;

        string[] equipMoveSkillUNames = FM_StageManager.Instance.GetEquipperMoveSkillUNames;
        string[] equipBattleSkillUNames = FM_StageManager.Instance.GetEquipperBattleSkillUNames;

        // The theme's RefParam string is stored as given in the weekly record's refParam field.
        string fmWeekCount = FM_StageManager.Instance.CurFmThemeInfo.RefParam;

        // 2-1. 주차별 Thema 정보 저장하기
        FmWeeklyRecordData fmWeeklyRecordData = new FmWeeklyRecordData
        {
            curVerInfo = strCurTM,
            curFmThemeInfoUID = FM_StageManager.Instance.CurFmThemeInfo.UID,
            weekInitUIDs = uids,
            spawnNumsOnWeekMou = spawnNumsOnWeekMou,
            spawnNumsOnWeekSea = spawnNumsOnWeekSea,

            curDifficulty = curDifficulty,
            defaultQUidOnWeek = q_uid,

            curWeekTotal = curWeekTotal,
            curTurnTotal = curTurnTotal,

            upgradedWrUids = upgradedWrUids,
            curTotalVisitorsCount_Mou = curTotalVisitorsCount_Mou,
            curTotalVisitorsCount_Sea = curTotalVisitorsCount_Sea,
            curTotalBattleCount = curTotalBattleCount,

            beUpgradeSkillUID = beUpgradedSkillIDs.Length > 0 ? beUpgradedSkillIDs[0] : 0,
            equipMoveSkillUNames = string.Join(DIConstants.SeparatorChar, equipMoveSkillUNames),
            equipBattleSkillUNames = string.Join(DIConstants.SeparatorChar, equipBattleSkillUNames),
            refParam = fmWeekCount
        };

        // 3-1. 스테이지 데이터
        StageSaveData allStageSaveData = new StageSaveData();
        allStageSaveData.curDay = (byte)FM_StageManager.Instance.DayCountOnWeek;
        // One entry per spawn data in the spawn manager, filled field by field in the loop below.
        allStageSaveData.allSpawnDatas = new SaveInfo_SpawnData[SpawnManager.Instance.AllCharSpawnData.Count];

        List<CharacterSpawnData> allCharSpawnData = SpawnManager.Instance.AllCharSpawnData;
        for (int i = 0; i < allStageSaveData.allSpawnDatas.Length; i++)
        {
            allStageSaveData.allSpawnDatas[i].baseUID = allCharSpawnData[i].UID;
            allStageSaveData.allSpawnDatas[i].SkinNameForNormal = allCharSpawnData[i].SkinNameForNormal;
            allStageSaveData.allSpawnDatas[i].attrScore = allCharSpawnData[i].AttrScore;
            allStageSaveData.allSpawnDatas[i].spawnID = allCharSpawnData[i].SpawnID;
            allStageSaveData.allSpawnDatas[i].facilNameToWant = allCharSpawnData[i].FacilNameToWant;
            allStageSaveData.allSpawnDatas[i].notCalculSpawnPath = allCharSpawnData[i].NotCalculSpawnPath;
            allStageSaveData.allSpawnDatas[i].markedQuestsUNameOnMe = allCharSpawnData[i].GetQuestUNamesForSavingContinueData;
            allStageSaveData.allSpawnDatas[i].beAddMSEbaseDataUNames = allCharSpawnData[i].GetMSEbaseDataUNamesForSavingContinueData;
        }

        // Free mode takes its per-day autosave records from StageSaveManager, while
        // SaveGameForStage takes them from RecordDataManager; each record is rebuilt field by
        // field.
        allStageSaveData.dailyRecordData = new StageDailyRecordData[StageSaveManager.Instance.AutosaveData.Length];
        for (int i = 0; i < allStageSaveData.dailyRecordData.Length; i++)
        {
            allStageSaveData.dailyRecordData[i] = new StageDailyRecordData
            {
                isSaved = StageSaveManager.Instance.AutosaveData[i].isSaved,
                workerInfos = StageSaveManager.Instance.AutosaveData[i].workerInfos,
                mSkillInfos = StageSaveManager.Instance.AutosaveData[i].mSkillInfos,
                skillTileInfos = StageSaveManager.Instance.AutosaveData[i].skillTileInfos,
                bSkillInfos = StageSaveManager.Instance.AutosaveData[i].bSkillInfos,
                lockedSkillUNames = StageSaveManager.Instance.AutosaveData[i].lockedSkillUNames,
                innStatInfo = StageSaveManager.Instance.AutosaveData[i].innStatInfo,
                campStatInfo_Mou = StageSaveManager.Instance.AutosaveData[i].campStatInfo_Mou,
                campStatInfo_Sea = StageSaveManager.Instance.AutosaveData[i].campStatInfo_Sea,
                refInfoDB_UnitStats = StageSaveManager.Instance.AutosaveData[i].refInfoDB_UnitStats,
                curUnitStatsOnField = StageSaveManager.Instance.AutosaveData[i].curUnitStatsOnField,
                spawnIds_forest = StageSaveManager.Instance.AutosaveData[i].spawnIds_forest,
                spawnIds_seaside = StageSaveManager.Instance.AutosaveData[i].spawnIds_seaside,
                innEventFlags = StageSaveManager.Instance.AutosaveData[i].innEventFlags,
                specEventDrawIds = StageSaveManager.Instance.AutosaveData[i].specEventDrawIds,
                drawnReactHpnIds = StageSaveManager.Instance.AutosaveData[i].drawnReactHpnIds,
                hpnDrawIds = StageSaveManager.Instance.AutosaveData[i].hpnDrawIds,
                hpnCaseInfos = StageSaveManager.Instance.AutosaveData[i].hpnCaseInfos,
                hpnItemInfos = StageSaveManager.Instance.AutosaveData[i].hpnItemInfos,
                questDrawIds = StageSaveManager.Instance.AutosaveData[i].questDrawIds,
                questInfos = StageSaveManager.Instance.AutosaveData[i].questInfos,
                savedTime = StageSaveManager.Instance.AutosaveData[i].savedTime,
                mgInfos = StageSaveManager.Instance.AutosaveData[i].mgInfos
            };
        }

        // 슬롯정보 저장
        ES3.Save(slotKey_slotInfo, saveSlotInfo, dataPath_ForFreeMode);

        // 주차별 메인데이터 저장
        ES3.Save(slotKey_weeklyData, fmWeeklyRecordData, dataPath_ForFreeMode);

        // 데이터 준비 완료 후 저장
        ES3.Save(slotKey_stageData, allStageSaveData, dataPath_ForFreeMode);

        // 프리모드 이어하기 허용
        SetContinuableFmFlag(true);
    }

    // 90시 - 자유모드 이어하기
    public static bool HasContinuableFreemode
    {
        // True only when the continue flag is stored as true and a weekly record exists for the
        // free-mode slot, and that record's version matches the current one. A version mismatch
        // logs both values, clears the flag on disk and returns false, so reading this property
        // can write to the save file.
        get
        {
            string dataPath_ForFreeMode = DIConstants.SaveFilePath;
            string slotKey_weeklyData = $"{DIConstants.SaveKeyPrefix_weeklyDataFM}{DIConstants.FreemodeSlotNumber:D2}";
            bool hasStageData = false;

            // 1. 허용여부 체크
            if (ES3.KeyExists(DIConstants.SaveKeyForContinueFM, dataPath_ForFreeMode))
            {
                hasStageData = ES3.Load<bool>(DIConstants.SaveKeyForContinueFM, dataPath_ForFreeMode);
            }

            // 2. 슬롯정보 확인
            bool hasSlotInfo = (ES3.KeyExists(slotKey_weeklyData, dataPath_ForFreeMode));

            // 3. hasStageData - 프리모드 이어하기 허용 && hasSlotInfo - 슬롯 정보 있음
            if (hasStageData && hasSlotInfo)
            {
                FmWeeklyRecordData weeklyRecordData = ES3.Load<FmWeeklyRecordData>(slotKey_weeklyData, dataPath_ForFreeMode);

                // 버전 체크용 - 버전 불일치시 체크하기
                if (weeklyRecordData.curVerInfo != DIConstants.CurVerInfoM_FM)
                {
                    Debug.Log(weeklyRecordData.curVerInfo + " & " + DIConstants.CurVerInfoM_FM);
                    SetContinuableFmFlag(false);
                    return false;
                }
            }

            // 둘다 가져올 수 있는게 확인 되었다면 true 리턴
            return (hasStageData && hasSlotInfo) ? true : false;
        }
    }
    #endregion

    #region 로비 이어하기 오토 세이브
    /// <summary>
    /// Lobby autosave always goes to slot 0, which is the slot LoadGameWhenStageFailed reads back.
    /// </summary>
    public static void AutoSaveGameOnLobby()
    {
        SaveGame(0, isAutosave: true);
    }

    // int slotNumber = 00 ~ 99 까지
    public static void SaveGame(int slotNumber, bool isAutosave = false)
    {
        // Saves the lobby-level game into the given slot: slot info, the whole RecordDataManager,
        // then the total collection. It refuses to run on a free-mode stage. A manual save also
        // clears the record's new-lobby-init flag, which an autosave leaves untouched.
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView && StageView.Instance.IsFreeMode == true)
        {
            Debug.Log("Not Available in Free-Mode");
            return;
        }

        if (isAutosave == false)
        {
            RecordDataManager.Instance.SetFlagAboutNewInitForLobby(false);
        }

        string dataPath_ForGame = DIConstants.SaveFilePath;

        // Slot 7 becomes the suffix 07; both keys share that suffix so slot info and data can be
        // paired when loading.
        string slotKey_slotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}";
        string slotKey_mainData = $"{DIConstants.SaveKeyPrefix_mainData}{slotNumber:D2}";

        //data in Lobby
        SaveSlotInfo saveSlotInfo = new SaveSlotInfo
        {
            curWeek = RecordDataManager.Instance.RecordData.CurStageNum,
            curWeekTitleKey = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode).strTitle,
            timeInfo = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss")
        };

        // 슬롯정보 저장
        ES3.Save(slotKey_slotInfo, saveSlotInfo, dataPath_ForGame);

        // 메인데이터 저장
        ES3.Save(slotKey_mainData, RecordDataManager.Instance, dataPath_ForGame);

        // 총 도감 저장
        SaveCurTotalCollection();
    }

    // 78시 - 로비 스탯 이어하기 유효화
    public static bool SetContinuableStageFlag(bool value)
    {
        // Writes the stage continue flag and reports whether the save call completed; any
        // exception from ES3 is swallowed and returns false.
        string dataPath_ForStage = DIConstants.SaveFilePath;
        string slotKey = DIConstants.SaveKeyForContinueStage ?? "";
        try
        {
            ES3.Save(slotKey, value, dataPath_ForStage);
        }
        catch (Exception)
        {
            return false;
        }
        
        return true;
    }

    // 82시 - 스테이지 변화가 일어나는 시점으로 자동 저장하기 / 소분류 기준 85시 존버까지 참작하기
    public static void SaveGameForStage()
    {
        // Saves the story stage under the dedicated stage slot: slot info, the RecordDataManager,
        // the stage data, then the continue flag and the total collection, in that order. Free
        // mode returns at once, because it has its own save path.
        if (StageView.Instance.IsFreeMode == true)
        {
            return;
        }

        string dataPath_ForStage = DIConstants.SaveFilePath;

        string slotKey_slotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{DIConstants.OnlyStageSaveSlotNumber:D2}";
        string slotKey_mainData = $"{DIConstants.SaveKeyPrefix_mainData}{DIConstants.OnlyStageSaveSlotNumber:D2}";
        string slotKey_stageData = $"{DIConstants.SaveKeyPrefix_stageData}{DIConstants.OnlyStageSaveSlotNumber:D2}";

        // 1. 슬롯정보 저장
        SaveSlotInfo saveSlotInfo = new SaveSlotInfo
        {
            curWeek = RecordDataManager.Instance.RecordData.CurStageNum,
            curWeekTitleKey = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode).strTitle,
            timeInfo = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss")
        };

        // 2. 스테이지 정보 준비
        StageSaveData allStageSaveData = new StageSaveData();
        // The day is cut down to a byte, so day counts are expected to stay within 0 to 255.
        allStageSaveData.curDay = (byte)(StageManager.Instance.DayCount);
        allStageSaveData.allSpawnDatas = new SaveInfo_SpawnData[SpawnManager.Instance.AllCharSpawnData.Count];

        List<CharacterSpawnData> allCharSpawnData = SpawnManager.Instance.AllCharSpawnData;
        for (int i = 0; i < allStageSaveData.allSpawnDatas.Length; i++)
        {
            allStageSaveData.allSpawnDatas[i].baseUID = allCharSpawnData[i].UID;
            allStageSaveData.allSpawnDatas[i].SkinNameForNormal = allCharSpawnData[i].SkinNameForNormal;
            allStageSaveData.allSpawnDatas[i].attrScore = allCharSpawnData[i].AttrScore;
            allStageSaveData.allSpawnDatas[i].spawnID = allCharSpawnData[i].SpawnID;
            allStageSaveData.allSpawnDatas[i].facilNameToWant = allCharSpawnData[i].FacilNameToWant;
            allStageSaveData.allSpawnDatas[i].notCalculSpawnPath = allCharSpawnData[i].NotCalculSpawnPath;
            allStageSaveData.allSpawnDatas[i].markedQuestsUNameOnMe = allCharSpawnData[i].GetQuestUNamesForSavingContinueData;
            allStageSaveData.allSpawnDatas[i].beAddMSEbaseDataUNames = allCharSpawnData[i].GetMSEbaseDataUNamesForSavingContinueData;
        }

        // Story mode takes its per-day autosave records from RecordDataManager, one stage record
        // per entry.
        allStageSaveData.dailyRecordData = new StageDailyRecordData[RecordDataManager.Instance.AutosaveData.Length];
        for (int i = 0; i < allStageSaveData.dailyRecordData.Length; i++)
        {
            allStageSaveData.dailyRecordData[i] = new StageDailyRecordData
            {
                isSaved = RecordDataManager.Instance.AutosaveData[i].isSaved,
                workerInfos = RecordDataManager.Instance.AutosaveData[i].workerInfos,
                mSkillInfos = RecordDataManager.Instance.AutosaveData[i].mSkillInfos,
                skillTileInfos = RecordDataManager.Instance.AutosaveData[i].skillTileInfos,
                bSkillInfos = RecordDataManager.Instance.AutosaveData[i].bSkillInfos,
                lockedSkillUNames = RecordDataManager.Instance.AutosaveData[i].lockedSkillUNames,
                innStatInfo = RecordDataManager.Instance.AutosaveData[i].innStatInfo,
                campStatInfo_Mou = RecordDataManager.Instance.AutosaveData[i].campStatInfo_Mou,
                campStatInfo_Sea = RecordDataManager.Instance.AutosaveData[i].campStatInfo_Sea,
                refInfoDB_UnitStats = RecordDataManager.Instance.AutosaveData[i].refInfoDB_UnitStats,
                curUnitStatsOnField = RecordDataManager.Instance.AutosaveData[i].curUnitStatsOnField,
                spawnIds_forest = RecordDataManager.Instance.AutosaveData[i].spawnIds_forest,
                spawnIds_seaside = RecordDataManager.Instance.AutosaveData[i].spawnIds_seaside,
                innEventFlags = RecordDataManager.Instance.AutosaveData[i].innEventFlags,
                specEventDrawIds = RecordDataManager.Instance.AutosaveData[i].specEventDrawIds,
                drawnReactHpnIds = RecordDataManager.Instance.AutosaveData[i].drawnReactHpnIds,
                hpnDrawIds = RecordDataManager.Instance.AutosaveData[i].hpnDrawIds,
                hpnCaseInfos = RecordDataManager.Instance.AutosaveData[i].hpnCaseInfos,
                hpnItemInfos = RecordDataManager.Instance.AutosaveData[i].hpnItemInfos,
                questDrawIds = RecordDataManager.Instance.AutosaveData[i].questDrawIds,
                questInfos = RecordDataManager.Instance.AutosaveData[i].questInfos,
                savedTime = RecordDataManager.Instance.AutosaveData[i].savedTime,
                mgInfos = RecordDataManager.Instance.AutosaveData[i].mgInfos
            };
        }

        ES3.Save(slotKey_slotInfo, saveSlotInfo, dataPath_ForStage);
        ES3.Save(slotKey_mainData, RecordDataManager.Instance, dataPath_ForStage);

        // 78시 - 스테이지 이어하기를 소분류 기준 85시 존버까지 기본 작동시키는 법안이 통과되었습니다.
        ES3.Save(slotKey_stageData, allStageSaveData, dataPath_ForStage);

        // The flag is raised only after the main and stage data saves, so HasContinuableStage sees
        // true only after those writes have run.
        SetContinuableStageFlag(true);

        // 총 도감 저장
        SaveCurTotalCollection();
    }
    #endregion

    #region 에필로그로 가는 경우의 저장 핸들링
    // 82시 - 누적 저장데이터로 가는 경우에만
    public static void SaveDataAtEpilogue(int slotNumber, bool isStoryEnd)
    {
        // Saves the slot when heading to the epilogue. An interim clear is stored under the week
        // before the current stage number and marked interim. A story ending is stored as week 48
        // and marked as story-end data. The record and the total collection are saved after the
        // slot info.
        string dataPath_ForGame = DIConstants.SaveFilePath;

        string slotKey_slotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}";
        string slotKey_mainData = $"{DIConstants.SaveKeyPrefix_mainData}{slotNumber:D2}";
        int curWeekCode;
        string strTitleKey;
        if (isStoryEnd == false)
        {
            // CurStageNum already points past the finished week, so one is subtracted to label the
            // slot with the week actually completed.
            curWeekCode = (RecordDataManager.Instance.RecordData.CurStageNum) - 1;
            strTitleKey = TableDataManager.Instance.FindWeekInitData(curWeekCode, true).strTitle;
        }
        else
        {
            curWeekCode = 48;
            strTitleKey = TableDataManager.Instance.FindWeekInitData(48, true).strTitle;

            // 스토리 엔딩 캐릭터식 도감 열어주기 - 최고급은 이 시점에 조회전에 해야함
            RecordDataManager.Instance.TurnOnFlagForMarkingStoryClearData();
        }

        // 1. 슬롯별 저장하기
        SaveSlotInfo saveSlotInfo = new SaveSlotInfo
        {
            curWeek = curWeekCode,
            curWeekTitleKey = strTitleKey,
            timeInfo = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"),
            isInterimClear = (isStoryEnd == false),
            isStoryEndData = isStoryEnd
        };

        // 2. 정리 메인 데이터를 ES3로 저장
        // 2) 슬롯 정보 저장
        ES3.Save(slotKey_slotInfo, saveSlotInfo, dataPath_ForGame);

        // 3) 메인 데이터 저장
        ES3.Save(slotKey_mainData, RecordDataManager.Instance, dataPath_ForGame);

        // 총도감 해금 상태 저장
        SaveCurTotalCollection();
    }
    #endregion

    #region 총 도감 저장하기, 불러오기, 확인
    // 86시 - 총 도감 저장하기
    public static bool SaveCurTotalCollection()
    {
        // Wraps the current total collection in a ColDictInfos and saves it under its own key in
        // the shared save file. Any ES3 exception is caught and turns into false; a null key
        // constant falls back to an empty string.
        string dataPath = DIConstants.SaveFilePath;
        string key = DIConstants.SaveKeyTotalCollection ?? "";

        ColDictInfos allStageSaveData = new ColDictInfos(Managers.Instance.CurTotalCollection);
        try
        {
            ES3.Save(key, allStageSaveData, dataPath);
        }
        catch (Exception)
        {
            return false;
        }
        
        return true;
    }

    // 86시 - 이어하기 데이터 확인
    public static bool HasContinuableStage
    {
        // True when the stage continue flag is stored as true and main data exists for the stage
        // slot, with a matching version. A version mismatch logs both values, clears the flag on
        // disk and returns false. Only the main-data key is checked here;
        // LoadMainDataForContinueGame also demands the stage-data key.
        get
        {
            string dataPath_ForStage = DIConstants.SaveFilePath;
            string slotKey_mainData = $"{DIConstants.SaveKeyPrefix_mainData}{DIConstants.OnlyStageSaveSlotNumber:D2}";
            bool hasStageData = false;

            // 1. 허용여부 체크
            if (ES3.KeyExists(DIConstants.SaveKeyForContinueStage, dataPath_ForStage))
            {
                hasStageData = ES3.Load<bool>(DIConstants.SaveKeyForContinueStage, dataPath_ForStage);
            }

            // 2. 슬롯정보 확인
            bool hasSlotInfo = ES3.KeyExists(slotKey_mainData, dataPath_ForStage);

            // 3. hasStageData - 이어하기 허용 && hasSlotInfo - 슬롯 정보 있음
            if (hasStageData && hasSlotInfo)
            {
                // Loads the whole saved RecordDataManager just to read its version string.
                RecordDataManager recordDataManager = ES3.Load<RecordDataManager>(slotKey_mainData, dataPath_ForStage);

                // 버전 체크용 - 버전 불일치시 체크하기
                if (recordDataManager.RecordData.curVerInfo != DIConstants.CurVerInfoM)
                {
                    Debug.Log($"##### 이어하기 셋업 {recordDataManager.RecordData.curVerInfo} & {DIConstants.CurVerInfoM}");
                    SetContinuableStageFlag(false);
                    return false;
                }
            }

            // 둘다 가져올 수 있는게 확인 되었다면 true 리턴
            return (hasStageData && hasSlotInfo) ? true : false;
        }
    }

    // 86시 - 새게임하기 전 세이브파일 정리 / 혼돈이 목적은 아니였는디
    public static bool IsReadyToPlayNewGame
    {
        // True when there is no save file, or when no key contains the main-data prefix, so a file
        // holding only slot info, flags or the collection still counts as ready. Any main-data
        // key, the stage slot's included, makes it false.
        get
        {
            if (ES3.FileExists(DIConstants.SaveFilePath) == false)
            {
                Debug.LogError("##### [CHECK-NewGame] - No Exists SaveFile on SaveFilePath");
                return true;
            }

            // Contains, not StartsWith, is used, so a key with the prefix anywhere in its name
            // also counts.
            if (Array.Exists(ES3.GetKeys(DIConstants.SaveFilePath), x => x.Contains(DIConstants.SaveKeyPrefix_mainData)) == false)
            {
                return true;
            }

            return false;
        }
    }

    // 78시 - 스테이지 실패 후 로드 조건에 따라 세이브를 로드하기
    public static void LoadGameWhenStageFailed()
    {
        // Stage failure always reverts to slot 0, the slot the lobby autosave writes.
        LoadGame(0);
    }

    /// <summary>
    /// Loads a slot's saved RecordDataManager into the live instance. The stage continue flag is
    /// cleared first, even if the load then stops because the file or the slot key is missing. For
    /// slots saved as interim clears it also advances to the next theme, so the player resumes
    /// after the cleared month.
    /// </summary>
    public static void LoadGame(int slotNumber)
    {    
        // Runs before any check, so calling LoadGame always ends stage continuation, whether or
        // not the load succeeds.
        SetContinuableStageFlag(false);

        string dataPath_ForGame = DIConstants.SaveFilePath;
        string slotKey_mainData = $"{DIConstants.SaveKeyPrefix_mainData}{slotNumber:D2}";

        // 버전 체크시 문제가 발생 - ReadFile() -> LoadInto<T>() / FileNotFoundException: Specified file could not be found
        bool isFileExits = ES3.FileExists(DIConstants.SaveFilePath);
        if (isFileExits == false)
        {
            Debug.LogError("##### [CHECK-LoadGame] - No Exists SaveFile on SaveFilePath");
            return;
        }

        // 없는 슬롯일 경우 -> //KeyNotFoundException
        bool hasKeyData = ES3.KeyExists(slotKey_mainData, dataPath_ForGame);
        if (hasKeyData == false)
        {
            Debug.LogError("##### [CHECK-LoadGame] ERROR - NOT VALID SAVEKEY");
            return;
        }

        RecordDataManager loadData = ES3.Load<RecordDataManager>(slotKey_mainData, dataPath_ForGame);
        RecordDataManager.Instance.InitLoadGame(loadData);

        // 84시 - 중간 세이브인 경우에는 스테이지를 +1 해서 로드하기
        if (IsInterimClearData(slotNumber))
        {
            RecordDataManager.Instance.SetNextThemeInfoAtMonthlyReview();
        }
    }

    // 84시 - 이어하기 슬롯 데이터를 읽어 이어하기 로드시키기
    public static bool LoadMainDataForContinueGame()
    {
        // Loads the main data for continuing a story stage, but only when both the main-data and
        // the stage-data keys of the stage slot exist; the stage data is only checked here, not
        // read.
        string dataPath_ForGame = DIConstants.SaveFilePath;
        string slotKey_mainData = $"{DIConstants.SaveKeyPrefix_mainData}{DIConstants.OnlyStageSaveSlotNumber:D2}";
        string slotKey_stageData = $"{DIConstants.SaveKeyPrefix_stageData}{DIConstants.OnlyStageSaveSlotNumber:D2}";

        if (ES3.KeyExists(slotKey_mainData, dataPath_ForGame) == false || ES3.KeyExists(slotKey_stageData, dataPath_ForGame) == false)
        {
            Debug.LogError("##### [CHECK-LoadContinue] ERROR - NOT VALID SAVEKEY");
            return false;
        }
        else
        {
            RecordDataManager loadData = ES3.Load<RecordDataManager>(slotKey_mainData, dataPath_ForGame);
            RecordDataManager.Instance.InitLoadGame(loadData);
            return true;
        }
    }

    // 86시 - 총 도감 불러오기
    public static bool LoadCurTotalCollection()
    {
        // Restores the total collection from the save file into Managers. It returns false without
        // loading when the file is missing, when the key is missing, or when the live collection
        // has not been created yet.
        string dataPath = DIConstants.SaveFilePath;
        string key = DIConstants.SaveKeyTotalCollection ?? "";
        
        if (ES3.FileExists(DIConstants.SaveFilePath) == false)
        {
            Debug.LogError("##### [CHECK-LoadTC] ERROR - NOT EXISTE SAVE FILES");
            return false;
        }

        if (ES3.KeyExists(key, dataPath) == false)
        {
            Debug.LogError("##### [CHECK-LoadTC] ERROR - NOT VALID SAVEKEY FOR TOTAL COLLECTIONS");
            return false;
        }

        if (Managers.Instance.CurTotalCollection == null)
        {
            Debug.LogError("##### [CHECK-LoadTC] ERROR - NOT READY TOTAL COLLECTIONS");
            return false;
        }

        ColDictInfos loadData = ES3.Load<ColDictInfos>(key, dataPath);
        Managers.Instance.CurTotalCollection.LoadTotalCollectionFromFile(loadData);

        return true;
    }

    // 중간 저장 데이터 로드 클릭시 체크 로직
    public static bool CheckCanLoadDataFor(int slotNumber)
    {
        // Decides whether a saved slot may be loaded. Ordinary saves and story-end saves are
        // always allowed. For an interim clear, the saved week is turned into a month by rounding
        // up and allowed only while that month is below DIConstants.CurDoneChap. The slot info key
        // must exist, as each check loads it.
        string dataPath_ForGame = DIConstants.SaveFilePath;
        string slotKeyForSlotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}";

        SaveSlotInfo saveSlotInfo;
        // 1. 슬롯정보를 가져옴
        //  a. 중간 세이브여부가 0이면 true 리턴
        saveSlotInfo = ES3.Load<SaveSlotInfo>(slotKeyForSlotInfo, dataPath_ForGame);
        if (IsInterimClearData(slotNumber) == false)
        {
            return true;
        }

        // 2. 스토리모드 종료여부가 1이면 true 리턴
        if (IsStoryEndData(slotNumber) == true)
        {
            return true;
        }

        // 3. 연월수 - 완료 - 계산 후 리턴(나눗셈으로 구함)
        int q, r;
        // Division rounded up: if WeekCountPerMonth is 4, week 9 gives 2 remainder 1, so month 3,
        // while week 8 gives exactly 2.
        q = Math.DivRem(saveSlotInfo.curWeek, DIConstants.WeekCountPerMonth, out r);
        q = (r == 0 ? q : q + 1);
        return (q < (int)DIConstants.CurDoneChap);
    }

    // 82시 - 중간 데이터 체크 로직 (슬롯정보 체크)
    public static bool IsInterimClearData(int slotNumber)
    {
        // Reads the interim-clear mark from the slot's stored info; the slot info key must exist
        // for this call.
        string dataPath_ForGame = DIConstants.SaveFilePath;
        string slotKeyForSlotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}";
        return ES3.Load<SaveSlotInfo>(slotKeyForSlotInfo, dataPath_ForGame).isInterimClear;
    }

    // 82시 - 스토리 모드 완료 데이터 체크 로직 (슬롯정보 체크)
    public static bool IsStoryEndData(int slotNumber)
    {
        // Reads the story-end mark from the slot's stored info; like IsInterimClearData it needs
        // the slot info key to exist.
        string dataPath_ForGame = DIConstants.SaveFilePath;
        string slotKeyForSlotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{slotNumber:D2}";
        return ES3.Load<SaveSlotInfo>(slotKeyForSlotInfo, dataPath_ForGame).isStoryEndData;
    }
    #endregion

}
