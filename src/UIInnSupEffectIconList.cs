/*
 * Keeps a pool of support-effect icons in step with the effects currently on the inn, and lays
 * them out in a table. The first serialized item serves as the template. SetSupEffectIcons clones
 * it until the pool covers the effect list, binds each effect to one icon in order, hides spare
 * icons, and then flags a single layout pass for LateUpdate. RefreshSupEffectLabelDesc finds the
 * icon bound to a given effect and updates its text.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInnSupEffectIconList : MonoBehaviour
{
    [SerializeField]
    List<UIInnSupEffectIcon> _items = new List<UIInnSupEffectIcon>();
    public List<UIInnSupEffectIcon> Items { get { return _items; } }

    public UITable table;
    
    bool _needRepositon = false;
    
    void Awake()
    {
        // Every child, including the template icon, starts inactive.
        int cnt = this.transform.childCount;
        for(int i = 0; i < cnt; ++i)
            this.transform.GetChild(i).gameObject.SetActive(false);
    }

    UIInnSupEffectIcon CreateInnSupEffectIconObj()
    {
        // _items must hold at least one entry to clone. Each clone is parented to the table and
        // given an identity local transform, so the table alone decides where it sits.
        Transform newObj = UILoader.Spawn(_items[0].gameObject);
        newObj.SetParent(table.transform); 
        newObj.SetAsLastSibling();
        newObj.localScale = Vector3.one;
        newObj.localPosition = new Vector3(0f, 0f, 0f);
        newObj.localRotation = Quaternion.identity;

        UIInnSupEffectIcon supFXIcon = newObj.GetComponent<UIInnSupEffectIcon>();
        _items.Add(supFXIcon);
        
        return supFXIcon;
    }
    
    public void SetSupEffectIcons()
	{
        List<SupportEffect> supFxs = InnManagerOnStage.Instance.SupFXsOnInn;


        // This is zero or negative when the pool is already large enough, and then the loop
        // creates nothing. For example, 5 effects and 3 icons create 2 clones.
        int generateCount = supFxs.Count - _items.Count;

        for(int i = 0; i < generateCount; ++i)
        {
            CreateInnSupEffectIconObj();
        }


        for (int i = 0; i < _items.Count; ++i)
        {
            if (supFxs.Count > i)
            {
                SupportEffect newSupFX = supFxs[i];
                _items[i].SetEffectState(newSupFX);
            }
            else
            {
                // Surplus icons are deactivated, not destroyed, so a later call can reuse them.
                _items[i].gameObject.SetActive(false);
            }
        }

		// Deferring the reposition to LateUpdate means it runs once, after this frame's
		// activations.
		_needRepositon = true;
	}

    public void RefreshSupEffectLabelDesc(SupportEffect targetSupFX)
    {
        // The match is by reference. If no icon holds that effect, nothing happens.
        var iconUI = _items.Find(x => x.RefSupEffect == targetSupFX);
        if (iconUI == null) return;
        
        iconUI.RefreshLabelDesc();
    }

    public void RepositionCards()
    {
        table.Reposition();
    }

    void LateUpdate()
	{
		if (_needRepositon)
		{
            table.Reposition();
            _needRepositon = false;
		}
	}

    public void Show()
	{
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

}
