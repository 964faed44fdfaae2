/*
 * Keeps a strip vertically aligned with the lowest normal mountain row of the current tile map. It
 * shows next-spawn info for both camps and stacks field logs per camp. Free mode reads
 * FM_StageManager's map, and other modes read StageManager's. Each log is spawned from a template
 * through UILoader, placed under its camp's grid, and tracked in a list. It is despawned when it
 * calls back from OnFinish. A log containing "[GUEST]" refreshes the spawn info.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStageNextSpawnInfo : MonoBehaviour
{
    [SerializeField]
    private UICampNextSpawnInfo[] uICampNextSpawns;

    [SerializeField]
    private UIGrid[] _uIStageFieldLogGrids;

    [SerializeField]
    private UIStageFieldLog _tempUIStageFieldLog;

    private List<UIStageFieldLog> uIStageFieldLogs = new List<UIStageFieldLog>();

    private Camera _camera;

    private void Awake()
    {
        _camera = Camera.main;
        // Spawn info starts hidden until ShowNextSpawnInfos.
        HideNextSpawnInfos();
    }
    
    private void Update()
    {
        if (_camera == null)
            return;

        Vector3 newPos;
        if (StageView.Instance.IsFreeMode == true)
        {
            // mountain이 seaside보다 상단에 위치한다는 가정
            newPos = FM_StageManager.Instance.fmTileMap.GetTile(CampType.MOUNTAIN, new TileIndex(FM_StageManager.Instance.fmTileMap.LowestNormalTileRow, 0)).transform.position;
        }
        else
        {
            // 일반 배회의 경우 mountain의 cell이 5, seaside의 cell이 5인데 실제는 6이라서 차이가 있었음.
            // 그래서 FreeMode 방식 따라서 진행 (0,0을 기준으로 타일 배치됨)
            newPos = StageManager.Instance.tileMap.GetTile(CampType.MOUNTAIN, new TileIndex(StageManager.Instance.tileMap.LowestNormalTileRow, 0)).transform.position;
        }

        Vector3 localPos = _camera.WorldToViewportPoint(newPos);
        localPos = UICamera.mainCamera.ViewportToWorldPoint(localPos) + new Vector3(0, 0.2f, 0);

        // Only y follows the tile; x is kept and z set to 0. Local y is then capped at -172 so the
        // strip never rises above that.
        transform.position = new Vector3(transform.position.x, localPos.y, 0f);

        if (transform.localPosition.y > -172f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -172f, 0f);
        }
    }

    public void ShowNextSpawnInfos()
    {
        UpdateNextSpawnInfos();

        foreach (var uICampNextSpawn in uICampNextSpawns)
        {
            uICampNextSpawn.gameObject.SetActive(true);
        }
    }

    public void UpdateNextSpawnInfos()
    {
        // Slot 0 is seaside and slot 1 mountain, the same order as the log grids, so both arrays
        // need two entries.
        uICampNextSpawns[0].UpdateUI(CampType.SEASIDE);
        uICampNextSpawns[1].UpdateUI(CampType.MOUNTAIN);
    }

    public void HideNextSpawnInfos()
    {
        foreach (var uICampNextSpawn in uICampNextSpawns)
        {
            uICampNextSpawn.gameObject.SetActive(false);
        }
    }

    public void ShowStageFieldLog(CampType camp, string logText, string iconName = "")
    {
        // Camps other than seaside and mountain are ignored.
        if (camp != CampType.SEASIDE && camp != CampType.MOUNTAIN)
        {
            return;
        }

        int gridIdx = camp == CampType.SEASIDE ? 0 : 1;
        UIStageFieldLog fieldLog = UILoader.Spawn(_tempUIStageFieldLog.gameObject).GetComponent<UIStageFieldLog>();
        // The child count is read before parenting, so the new log sits below the existing ones:
        // cellHeight 40 with two children gives y -80.
        int gridChildCount = _uIStageFieldLogGrids[gridIdx].GetChildList().Count;

        fieldLog.transform.SetParent(_uIStageFieldLogGrids[gridIdx].transform);
        fieldLog.transform.localPosition = new Vector3(0, -_uIStageFieldLogGrids[gridIdx].cellHeight * gridChildCount, 0);
        uIStageFieldLogs.Add(fieldLog);
        // The finish callback removes the log from the list and returns it to UILoader.
        fieldLog.ShowLog(logText, iconName, (logToDespawn) =>
             {
                 DespawnFieldLog(logToDespawn);
             });

        if(logText.Contains("[GUEST]") == true)
        {
            UpdateNextSpawnInfos();
        }
    }

    private void DespawnFieldLog(UIStageFieldLog log)
    {
        uIStageFieldLogs.Remove(log);
        UILoader.Despawn(log.transform);
    }
}
