/*
 * Fills the week card shown between stages from the lobby's current week data. It sets the week
 * number, the title, a description split into an initial letter and two text parts, the daily
 * weather icons, the main quest titles, the special events and a moon phase icon. Init reads
 * CurWeekInitData once and writes every label and sprite from it. When that data is null, only the
 * two section titles are set. Quest and event titles are looked up in the table data manager by
 * the names stored in the week data.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntermissionStageInfoCard : MonoBehaviour
{
    [SerializeField] private UILabel _weekNum;
    [SerializeField] private UILabel _stageTitle;
    [SerializeField] private UILabel _stageDescription;
    [SerializeField] private UILabel _stageDescription_initial;
    [SerializeField] private UILabel _stageDescription_2lines;

    [SerializeField] private UISprite _lunarIcon;

    [SerializeField] private UILabel _weekQuestTitle;
    [SerializeField] private UILabel[] _weekMainQuests;
    [SerializeField] private UITable _weekMainQuestsTable;
    [SerializeField] private UILabel _weekSpecEventTitle;
    [SerializeField] private UILabel _weekSpecEvents;

    [SerializeField] private UISprite[] _dayWeathers;


    public void Init()
    {
        var stageData = LobbyManager.Instance.CurWeekInitData;

        _weekQuestTitle.text = Localization.Get("STRSYS_UI_WEEKCARD_QUEST");
        _weekSpecEventTitle.text = Localization.Get("STRSYS_UI_WEEKCARD_SPECEVENT");

        if (stageData != null)
        {
            // 중요 퀘스트
            string[] mainQuestArr;
            string descriptionText = "";

            // 주차, 이름
            _weekNum.text = stageData.stageNumber.ToString();
            _stageTitle.text = Localization.Get(stageData.strTitle);

            // Week Description ----------------
            string tempDescription = Localization.Get(stageData.strDesc);
            // The first character is shown in its own label, so both description parts below start
            // from index 1.
            string description_initial = tempDescription.Substring(0, 1);

            string desLeft = "";
            string desRight = "";
            // A character-count split is used when the first character's code is above 12287 and
            // the language is not Korean, or when the language is one of the three listed names.
            // Any other text is split by words in the branch below.
            if ((tempDescription[0] > 12287 && Localization.language != "한국어") ||
                 Localization.language == "日本語" || Localization.language == "简体中文" || Localization.language == "繁體中文")
            {
                int maxWordsLength = 38;

                var findIndex = tempDescription.IndexOf('\n');
                // The split is by length when there is no newline or the first one sits at index
                // 38 or later. For a 50-character text, the left part is characters 1 to 37 and
                // the right part starts at 38. A text shorter than 38 puts everything after the
                // initial on the left and leaves the right part empty.
                if (!tempDescription.Contains('\n') || maxWordsLength <= findIndex)
                {
                    if (tempDescription.Length < maxWordsLength) maxWordsLength = tempDescription.Length;

                    desLeft = tempDescription.Substring(1, maxWordsLength - 1);

                    if (maxWordsLength != tempDescription.Length)
                    {
                        desRight = tempDescription.Substring(maxWordsLength, tempDescription.Length - maxWordsLength);
                    }
                }
                else
                {
                    // Otherwise the text is split at the first newline, which is dropped: the text
                    // before it, minus the initial, goes left and the text after it goes right.
                    desLeft = tempDescription.Substring(1, findIndex - 1);

                    if (findIndex != tempDescription.Length)
                    {
                        desRight = tempDescription.Substring(findIndex + 1, tempDescription.Length - findIndex - 1);
                    }
                }

                Debug.Log(desLeft);
            }
            else
            {
                // Word split: each word is added to the left part while the running length of all
                // words so far (spaces not counted) plus the next word stays under 42 for Korean
                // or 60 otherwise. The total only grows, so once one word fails, all later words
                // go right with a trailing space. With a limit of 60, after 55 characters a
                // 6-letter word goes right.
                string[] wordsArray = tempDescription.Split(' ');

                int maxWordsLength = Localization.language == "한국어" ? 42 : 60;

                int nowWordsLength = 0;
                bool isRight = false;

                for (int i = 0; i < wordsArray.Length; i++)
                {
                    if (i == 0)
                    {
                        // The first word goes left without its initial character.
                        desLeft += wordsArray[0].Substring(1, wordsArray[0].Length - 1);
                    }
                    else
                    {
                        if (nowWordsLength + wordsArray[i].Length < maxWordsLength && !isRight)
                        {
                            // A word containing a newline ends the left part: the piece before the
                            // newline goes left, the piece after it starts the right part, and
                            // isRight sends all later words right.
                            if (wordsArray[i].Contains('\n'))
                            {
                                string[] enterSplit = wordsArray[i].Split('\n');

                                isRight = true;
                                desLeft = desLeft + " " + enterSplit[0];
                                desRight = desRight + enterSplit[1] + " ";
                            }
                            else
                            {
                                desLeft = desLeft + " " + wordsArray[i];
                            }

                        }
                        else
                        {
                            desRight = desRight + wordsArray[i] + " ";
                        }
                    }

                    nowWordsLength += wordsArray[i].Length;
                }
            }

            // 텍스트 처리
            _stageDescription_initial.text = description_initial;
            _stageDescription_2lines.text = desLeft;
            _stageDescription.text = desRight;

            // weathersEachDay is a comma-separated list with one entry per day. The loop walks the
            // sprite array, so the list needs at least as many entries as there are day sprites.
            string[] weatherSplit = stageData.weathersEachDay.Split(',');

            // 날씨
            for (var i = 0; i < _dayWeathers.Length; ++i)
            {
                // Strips the w_ prefix and the _lv1 suffix to build the sprite name. For example,
                // w_rain_lv1 becomes icon_weather_rain.
                weatherSplit[i] = weatherSplit[i].Replace("w_", "");
                weatherSplit[i] = weatherSplit[i].Replace("_lv1", "");
                _dayWeathers[i].spriteName = "icon_weather_" + weatherSplit[i];
            }

            // 퀘스트
            mainQuestArr = stageData.goals.Split(DIConstants.SeparatorChar, System.StringSplitOptions.None);
            if (mainQuestArr != null && mainQuestArr.Length > 0)
            {
                for (int i = 0; i < _weekMainQuests.Length; i++)
                {
                    if (mainQuestArr.Length <= i)
                    {
                        _weekMainQuests[i].gameObject.SetActive(false);
                        continue;
                    }

                    QuestData refQuestData = TableDataManager.Instance.FindQuestData(mainQuestArr[i]);

                    _weekMainQuests[i].text = refQuestData.L10N_Title;
                    _weekMainQuests[i].gameObject.SetActive(true);
                }

                _weekMainQuestsTable.Reposition();
            }

            // 특별 이벤트
            string textForEvents = "";
            // Only events flagged isSpecial add a line. Happenings and quests each add a dash line
            // with their title when it is found; other event types add nothing.
            if (stageData.useSpecEvent)
            {
                List<StageSpecEventData> eventDatas = TableDataManager.Instance.FindStageSpecEventDatas(stageData.uName);
                for (int i = 0; i < eventDatas.Count; i++)
                {
                    if (!eventDatas[i].isSpecial)
                    {
                        continue;
                    }

                    if (eventDatas[i].eventType == StageEventType.HAPPENING)
                    {
                        HappeningCaseData findCaseData = TableDataManager.Instance.FindHappeningCaseData(eventDatas[i].ObjNamesForStageInfoCard);
                        textForEvents += (findCaseData != null) ? "- " + findCaseData.L10N_Title + "\n" : "";
                    }
                    else if (eventDatas[i].eventType == StageEventType.QUEST)
                    {
                        QuestData questData = TableDataManager.Instance.FindQuestData(eventDatas[i].ObjNamesForStageInfoCard);
                        textForEvents += (questData != null) ? "- " + questData.L10N_Title + "\n" : "";
                    }
                }
            }
            // With no event lines, the label shows the localized none text.
            _weekSpecEvents.text = (textForEvents == "") ? Localization.Get("STRSYS_UI_COMMON_NONE") : textForEvents;

            // 달
            var lunarSplit = new string[] { "half_left", "newmoon", "half_right", "fullmoon" };
            // Subtracting the number with its low two bits cleared leaves stageNumber modulo 4 for
            // non-negative values, which picks one of the four phases. Week 6 gives 6 - 4 = 2,
            // which is half_right.
            _lunarIcon.spriteName = "icon_lunar_" + lunarSplit[stageData.stageNumber - ((stageData.stageNumber >> 2) << 2)];
        }
    }
}
