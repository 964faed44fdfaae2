using UnityEngine;

/// <summary>
/// What a new character on the stage is made from: its spawn data, the tile it starts on and its
/// scale.
/// </summary>
public struct CharacterInitialInfo
{
    public CharacterSpawnData spawnData;
    public Tile tile;
    public Vector3 scale;
}
