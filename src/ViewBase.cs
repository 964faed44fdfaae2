/*
 * Base for screens that are driven through Load, Enter and Quit. These call the subclass hooks and
 * keep IsEntered up to date, and Enter also initializes mouse control for the view type.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public abstract class ViewBase : MonoBehaviour
{
    public bool IsEntered;

    public abstract ViewType ViewType { get; }

    public abstract void OnLoad(int paramKeyInt = -1);

    public abstract void OnEnter();

    public abstract void OnQuit();

    public void Load(int paramKeyInt)
	{
		OnLoad(paramKeyInt);
		IsEntered = false;
	}

	public void Enter()
	{
		OnEnter();
        MouseControl.Instance.Init(ViewType);
		IsEntered = true;
	}

	public void Quit()
	{
        OnQuit();
		IsEntered = false;
	}
}
