/*
 * Abstract per-frame task aimed at a target character, giving subclasses the tile map of whichever
 * stage mode is active.
 */
using System;

public abstract partial class ActionTask
{
    public CharacterInStage target;

    protected TileMap RefTileMap
    {
        get
        {
            if (StageView.Instance.IsFreeMode)
                return FM_StageManager.Instance.fmTileMap;
            return StageManager.Instance.tileMap;
        }
    }

    public abstract bool IsActive { get; }

    public abstract void Update(float dt);

    public abstract void Stop();
}
