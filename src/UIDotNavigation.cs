/*
 * Shows a row of page dots in a grid, cloned from a template, with the current page at full alpha
 * and the rest at 0.2. InitNavigation destroys the old dots and builds one per page.
 * SetNavigationPage only changes alphas, so it relies on an earlier InitNavigation.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDotNavigation : MonoBehaviour
{
    [SerializeField] private GameObject _refDot;
    [SerializeField] private UIGrid grid;

    private List<GameObject> listDot = new List<GameObject>();

    public void InitNavigation(int totalPage, int defaultPage)
    {
        ResetNavigationPage();

        for (int i = 0; i < totalPage; i++)
        {
            var newDot = GameObject.Instantiate(_refDot);
            newDot.transform.SetParent(grid.transform);
            newDot.transform.SetAsLastSibling();
            newDot.transform.localScale = Vector3.one;
            newDot.transform.localPosition = Vector3.zero;
            newDot.SetActive(true);

            // A defaultPage outside 0 to totalPage - 1 leaves every dot dimmed; the same holds for
            // currentPage in SetNavigationPage.
            if (i == defaultPage)
                newDot.GetComponent<UISprite>().alpha = 1;
            else
                newDot.GetComponent<UISprite>().alpha = 0.2f;

            listDot.Add(newDot);
        }
        // Repositions once, after all dots are added, so the grid lays them out in sibling order.
        grid.Reposition();
    }

    public void SetNavigationPage(int currentPage)
    {
        for (int i = 0; i < listDot.Count; ++i)
        {
            if (i == currentPage)
                listDot[i].GetComponent<UISprite>().alpha = 1;
            else
                listDot[i].GetComponent<UISprite>().alpha = 0.2f;
        }
    }

    public void ResetNavigationPage()
    {
        if (listDot == null)
            return;
        // Destroy is deferred until the end of the frame, so old dots are hidden and detached from
        // the grid first.
        foreach (var widget in listDot)
        {
            widget.SetActive(false);
            widget.transform.SetParent(null);
            GameObject.Destroy(widget);
        }
        listDot.Clear();
    }
}
