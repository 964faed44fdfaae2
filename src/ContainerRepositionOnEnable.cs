/*
 * When the object is enabled, waits 0.01 seconds, then fetches its UIWidgetContainer components
 * and repositions any UITable or UIGrid found on the same object, once for each container.
 */
using UnityEngine;

public class ContainerRepositionOnEnable : MonoBehaviour
{
    UIWidgetContainer[] mContainers;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	void OnEnable()
    {
        // Invoke finds the method by its name string, so renaming Reposition would silently stop
        // it from running.
        Invoke("Reposition", 0.01f);
    }

    public void Reposition()
    {
        // 컨테이너(UIWidgetContainer) 참조
        mContainers = gameObject.GetComponents<UIWidgetContainer>();

        if (mContainers.Length > 0)
        {
            for(int i = 0, imax = mContainers.Length; i< imax; ++i)
            {
                UITable uiTable = mContainers[i].GetComponent<UITable>();
                if (uiTable != null)
                    uiTable.Reposition();

                UIGrid uiGrid = mContainers[i].GetComponent<UIGrid>();
                if (uiGrid != null)
                    uiGrid.Reposition();
            }
        }
    }
}
