/*
 * Shows wisp counts as icons and as a normal-over-total label, and can replay a pickup effect.
 */
using UnityEngine;

public class UIWispInfo : MonoBehaviour
{
    private int curUsableWisp;

    [SerializeField] private UILabel labelNum;
    [SerializeField] private UIWorkerToken[] wispIcon;
    [SerializeField] private GameObject fxGetWisp;

    /// <summary>
    /// Icons fill in order: the first normalWispNum are normal, the next reservedWispNum are
    /// reserved, the rest up to wispCount are in use, and any remaining icons are hidden. With 2
    /// normal, 1 reserved and 5 in total, icons 0-1 are normal, icon 2 is reserved, icons 3-4 are
    /// in use, and the label reads 2/5.
    /// </summary>
    public void SetTextNumberOfWisps(int normalWispNum, int reservedWispNum, int wispCount, bool isReturning)
    {
        for (int i = 0; i < wispIcon.Length; i++)
        {
            if (i < normalWispNum)
            {
                wispIcon[i].SetWispState(WorkerState.NORMAL);
            }
            else if (i < normalWispNum + reservedWispNum)
            {
                wispIcon[i].SetWispState(WorkerState.RESERVED);
            }
            else if (i < wispCount)
            {
                wispIcon[i].SetWispState(WorkerState.USING);
            }
            else
            {
                wispIcon[i].Hide();
            }
        }

        labelNum.text = normalWispNum.ToString() + "/" + wispCount.ToString();

        if (isReturning)
        {
            // Switching the effect off first makes it restart when it is already active.
            if (fxGetWisp.activeSelf)
            {
                fxGetWisp.SetActive(false);
            }
            fxGetWisp.SetActive(true);
        }

        curUsableWisp = normalWispNum;
    }

    public void PlayWispEffect()
    {
        if (fxGetWisp.activeSelf)
        {
            fxGetWisp.SetActive(false);
        }
        fxGetWisp.SetActive(true);
    }
}
