using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

/// <summary>
/// Picks the loading tip shown while moving from one view to another. Tip rows are read once from
/// the TipData table; a shown tip is cleared so the next transition picks again.
/// </summary>
public static class TipManager
{
    private static List<TipData> _tipDatas = null;
    private static Tip _curTip = null;

    /// <summary>
    /// Gathers the texts of every row whose departure and destination match (None matches any
    /// view) and whose condition holds. Returns null when no row matches.
    /// </summary>
    public static Tip GetTip(ViewType departure, ViewType destination)
    {
        // A tip already picked for this transition is kept until ClearTips.
        if (_curTip != null)
            return _curTip;

        if (_tipDatas == null)
            _tipDatas = LoadTipDatas();

        List<string> texts = new List<string>();
        foreach (TipData data in _tipDatas)
        {
            if (data.departureScene != ViewType.None && data.departureScene != departure)
                continue;
            if (data.destinationScene != ViewType.None && data.destinationScene != destination)
                continue;
            if (!IsConditionMet(data))
                continue;
            if (string.IsNullOrEmpty(data.strDesc))
                continue;

            texts.Add(data.strDesc);
        }

        if (texts.Count == 0)
            return null;

        _curTip = new Tip { tipTexts = texts.ToArray() };
        return _curTip;
    }

    public static void ClearTips()
    {
        _curTip = null;
    }

    /// <summary>
    /// WEEK_COUNT holds from the given stage on; HAS_SKILL needs the skill equipped; HAS_EVENT needs
    /// the inn event to have occurred. A param that can't be read never holds.
    /// </summary>
    private static bool IsConditionMet(TipData data)
    {
        switch (data.type1)
        {
            case TipConditionType.ALL:
                return true;

            case TipConditionType.WEEK_COUNT:
                if (!int.TryParse(data.param1, out int week)) return false;
                return RecordDataManager.Instance.RecordData != null && RecordDataManager.Instance.CurStageNum >= week;

            case TipConditionType.HAS_SKILL:
                if (string.IsNullOrEmpty(data.param1)) return false;
                return RecordDataManager.Instance.EquippedMoveSkillUNames.Contains(data.param1)
                    || RecordDataManager.Instance.EquippedBattleSkillUNames.Contains(data.param1);

            case TipConditionType.HAS_EVENT:
                if (string.IsNullOrEmpty(data.param1)) return false;
                return RecordDataManager.Instance.IsOccuredEvent(data.param1);

            default:
                return false;
        }
    }

    private static List<TipData> LoadTipDatas()
    {
        TextAsset textAsset = Resources.Load<TextAsset>(TableDataManager.TableDataFolder + "TipData");
        if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
        {
            Debug.LogWarning("TableData not found - TipData");
            return new List<TipData>();
        }

        List<TipData> rows = JsonConvert.DeserializeObject<List<TipData>>(textAsset.text, new StringEnumConverter());
        return rows ?? new List<TipData>();
    }
}
