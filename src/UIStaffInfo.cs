/*
 * Shows up to four staff icons with their AP counters. A fixed slot mapping (SARA 0, BUTTER 1,
 * BAMI 2, MAY 3) indexes _staffIcon, _txt_curAPs and _curAPs, so each array needs at least four
 * entries. InitUIStaffInfo shows icons only for workers that exist, and SetWorker updates one
 * slot's count and state.
 */
using UnityEngine;

public class UIStaffInfo : MonoBehaviour
{
    [SerializeField] private UIWorkerToken[] _staffIcon;
    [SerializeField] private GameObject[] fxGetStaff;

    [SerializeField] private UILabel[] _txt_curAPs;
    [SerializeField] private UIGrid _staffIconGrid;
    [SerializeField] private UISprite _resourceBg;

    private int[] _curAPs;

    public void Awake()
    {
        // Sized from the label array, so it matches _txt_curAPs.
        _curAPs = new int[_txt_curAPs.Length];
    }

    public void InitUIStaffInfo()
    {
        // Hidden icons leave gaps until Reposition below closes them in the grid.
        _staffIcon[0].gameObject.SetActive(WorkerManager.Instance.Workers.Exists(x => x.WorkerType == WorkerType.SARA));
        _staffIcon[1].gameObject.SetActive(WorkerManager.Instance.Workers.Exists(x => x.WorkerType == WorkerType.BUTTER));
        _staffIcon[2].gameObject.SetActive(WorkerManager.Instance.Workers.Exists(x => x.WorkerType == WorkerType.BAMI));
        _staffIcon[3].gameObject.SetActive(WorkerManager.Instance.Workers.Exists(x => x.WorkerType == WorkerType.MAY));

        _staffIconGrid.Reposition();
    }

    public void SetLocked(bool isLocked)
    {
        // The background height is set even when the object is hidden right after: 68 when locked,
        // 148 when unlocked.
        _resourceBg.height = isLocked ? 68 : 148;

        gameObject.SetActive(!isLocked);
    }

    public void SetWorker(WorkerType workerType, WorkerState workerState, int curAP)
    {
        // Worker types not listed fall through to slot 0, which is SARA's slot.
        int index = 0;
        switch (workerType)
        {
            case WorkerType.SARA:
                index = 0;
                break;
            case WorkerType.BUTTER:
                index = 1;
                break;
            case WorkerType.BAMI:
                index = 2;
                break;
            case WorkerType.MAY:
                index = 3;
                break;
        }

        _curAPs[index] = curAP;

        // The infinite-AP support shows ∞ in place of x{curAP}, but curAP is still stored above.
        if (InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == SupportType.I_INFINITEAP))
        {
            _txt_curAPs[index].text = "∞";
        }
        else
        {
            _txt_curAPs[index].text = $"x{curAP}";
        }

        // Zero AP always shows USING, whatever state was passed in.
        WorkerState newState = curAP == 0 ? WorkerState.USING : workerState;
        _staffIcon[index].SetWispState(newState);
    }

    public void PlayReturnEffect(int nIndex)
    {
        // Turning the effect off first lets a second call restart it while it is still playing.
        if (fxGetStaff[nIndex].activeSelf == true)
        {
            fxGetStaff[nIndex].SetActive(false);
        }

        fxGetStaff[nIndex].SetActive(true);
    }
}
