/// <summary>
/// Autosave of a quest's check condition: the condition's running check value as text.
/// </summary>
public struct SaveInfo_QuestCondition
{
    public string paramForCheck;
}
