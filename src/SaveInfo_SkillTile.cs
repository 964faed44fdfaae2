using System.Collections.Generic;

/// <summary>
/// Autosave of one skill tile holding a skill: its camp and index, the move skill on it and the
/// support effects on the tile.
/// </summary>
public struct SaveInfo_SkillTile
{
    /// <summary>
    /// CampType as int.
    /// </summary>
    public int                      campType;
    public int                      index;
    public string                   mSkillUName;
    public List<SaveInfo_SupEffect> supFXsOnTile;
}
