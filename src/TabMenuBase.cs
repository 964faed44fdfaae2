/*
 * Base tab: ShowTab and HideTab toggle its game object; InitTab is empty.
 */
using UnityEngine;

public class TabMenuBase : MonoBehaviour
{
	public virtual void InitTab()
	{
	}

	public virtual void ShowTab()
	{
		base.gameObject.SetActive(value: true);
	}

	public virtual void HideTab()
	{
		base.gameObject.SetActive(value: false);
	}
}
