/*
 * Declares the abstract Start that concrete tasks override to begin moving toward a tile.
 */
using UnityEngine;

public abstract partial class ActionTask
{
	public abstract void Start(Tile dest, float speed = 1f, System.Action callback = null);
}
