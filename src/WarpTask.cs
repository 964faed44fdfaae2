/*
 * Fulfils the ActionTask contract with empty Start, Update and Stop and always reports itself
 * active.
 */
using UnityEngine;

public class WarpTask : ActionTask
{
    public override bool IsActive { get { return true; } }

    public override void Start(Tile dest, float speed = 1, System.Action callback = null)
    {
    }

    public override void Update(float dt)
    {
    }

    public override void Stop()
    {
    }
}
