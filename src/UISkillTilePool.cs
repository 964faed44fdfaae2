/*
 * A singleton that creates one UISkillTile for each SkillInfoType in the scene at Start and wires
 * controller navigation between them. Tiles are sorted by CloseTileRow, and list index i of the
 * buttons matches the sorted position. Normal tiles are split into seaside and mountain index
 * lists, while the crossroad and city tile of each camp are remembered by index. Navigation pairs
 * the n-th seaside normal tile with the n-th mountain one, and gives crossroads and cities their
 * own links. RecordHovered and HoverSkillTileButtonWhenDeselected restore hover focus after a
 * cancel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UISkillTilePool : MonoBehaviour
{
    private static UISkillTilePool _instance;
    private List<UISkillTile> _skillTileList = new();
    private GameObject _wasHovered;

    public static UISkillTilePool Instance
    {
        get
        {
            // Found once and cached; returns null if no pool exists in the scene.
            if (_instance == null)
            {
                _instance = FindObjectOfType<UISkillTilePool>();
            }

            return _instance;
        }
    }

    private void Start()
    {
        // FindObjectsSortMode.None gives no set order, which is why the list is sorted by row
        // below.
        var tileList = FindObjectsByType<SkillInfoType>(FindObjectsSortMode.None).ToList();
        List<int> normalTileSeaCells = new List<int>();
        List<int> normalTileMountainCells = new List<int>();

        // With no skill tiles, no buttons are created and no navigation is set.
        if (tileList.Count == 0)
        {
            return;
        }

        // -1 means not found. If several tiles share a type and camp, the last one in row order
        // wins.
        int crossroadSeaIndex = -1;
        int crossroadMountainIndex = -1;
        int citySeaIndex = -1;
        int cityMountainIndex = -1;

        // 단순 스킬 타일의 경우, 특정 column마다 타일 타입 세분화되어있다고 추측해서 짠 코드
        List<SkillInfoType> sortedTileList = tileList.OrderBy(x => x._parentUICtrlComponent.RefSkillTile.CloseTileRow).ToList();
        // OrderBy is stable, so tiles in the same row keep their find order. Button index i and
        // sorted index i stay aligned, and the index lists rely on that.
        for (var i = 0; i < sortedTileList.Count; i++)
        {
            var tile = sortedTileList[i];
            var tileButton = CreateSkillTileButton();
            _skillTileList.Add(tileButton);

            tileButton.Init(tile);

            // A button's SkillTileType defaults to NormalTile, so only crossroad and city buttons
            // are set explicitly.
            if (tile._parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.NormalTile)
            {
                if (tile._parentUICtrlComponent.RefSkillTile.Camp == CampType.SEASIDE)
                {
                    normalTileSeaCells.Add(i);
                }
                else
                {
                    normalTileMountainCells.Add(i);
                }
            }

            if (tile._parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.CROSSROAD)
            {
                if (tile._parentUICtrlComponent.RefSkillTile.Camp == CampType.SEASIDE)
                {
                    crossroadSeaIndex = i;
                    tileButton.SkillTileType = UsableTileType.CROSSROAD;
                }
                else
                {
                    crossroadMountainIndex = i;
                    tileButton.SkillTileType = UsableTileType.CROSSROAD;
                }                
            }

            if (tile._parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.CITY)
            {
                if (tile._parentUICtrlComponent.RefSkillTile.Camp == CampType.SEASIDE)
                {
                    citySeaIndex = i;
                    tileButton.SkillTileType = UsableTileType.CITY;
                }
                else
                {
                    cityMountainIndex = i;
                    tileButton.SkillTileType = UsableTileType.CITY;
                }
            }
        }

        // 위아래 칸으로의 이동을 placeHolder로 처리한 코드
        for (int i = 0; i < normalTileSeaCells.Count; i++)
        {
            int seaIndex = normalTileSeaCells[i];
            // The mountain list needs at least as many entries as the seaside list, or this
            // indexer throws.
            int mountainIndex = normalTileMountainCells[i];

            // For both tiles of a pair, left goes to the seaside tile and right to the mountain
            // tile. A tile pointing at itself keeps the focus, and up and down are cleared.
            _skillTileList[seaIndex].SetNavigationObjectsDirectly(_skillTileList[seaIndex].BtnSetupObj, _skillTileList[mountainIndex].BtnSetupObj, null, null);
            _skillTileList[mountainIndex].SetNavigationObjectsDirectly(_skillTileList[seaIndex].BtnSetupObj, _skillTileList[mountainIndex].BtnSetupObj, null, null);
        }

        if (normalTileSeaCells.Count != 0 && normalTileMountainCells.Count != 0)
        {
            // This overwrites the loop's links for the last pair. For example, seaside [0,2,4] and
            // mountain [1,3,5] give pairs (0,1), (2,3), (4,5); then tiles 4 and 5 also get down
            // pointing at themselves.
            int seaIndex = normalTileSeaCells[normalTileSeaCells.Count - 1];
            int mountainIndex = normalTileMountainCells[normalTileMountainCells.Count - 1];
            
            _skillTileList[seaIndex].SetNavigationObjectsDirectly(_skillTileList[seaIndex].BtnSetupObj, _skillTileList[mountainIndex].BtnSetupObj, null, _skillTileList[seaIndex].BtnSetupObj);
            _skillTileList[mountainIndex].SetNavigationObjectsDirectly(_skillTileList[seaIndex].BtnSetupObj, _skillTileList[mountainIndex].BtnSetupObj, null, _skillTileList[mountainIndex].BtnSetupObj);
        }

        if (crossroadSeaIndex != -1 && crossroadMountainIndex != -1) { 
            // Up and down point at the tile itself on both crossroads, so vertical input keeps
            // focus there.
            _skillTileList[crossroadSeaIndex].SetNavigationObjectsDirectly(_skillTileList[crossroadSeaIndex].BtnSetupObj, _skillTileList[crossroadMountainIndex].BtnSetupObj, _skillTileList[crossroadSeaIndex].BtnSetupObj, _skillTileList[crossroadSeaIndex].BtnSetupObj);
            _skillTileList[crossroadMountainIndex].SetNavigationObjectsDirectly(_skillTileList[crossroadSeaIndex].BtnSetupObj, _skillTileList[crossroadMountainIndex].BtnSetupObj, _skillTileList[crossroadMountainIndex].BtnSetupObj, _skillTileList[crossroadMountainIndex].BtnSetupObj);
        }

        if (citySeaIndex != -1 && cityMountainIndex != -1)
        {
            // The seaside city has no left link and the mountain city no right link; each has down
            // pointing at itself.
            _skillTileList[citySeaIndex].SetNavigationObjectsDirectly(null, _skillTileList[cityMountainIndex].BtnSetupObj, null, _skillTileList[citySeaIndex].BtnSetupObj);
            _skillTileList[cityMountainIndex].SetNavigationObjectsDirectly(_skillTileList[citySeaIndex].BtnSetupObj, null, null, _skillTileList[cityMountainIndex].BtnSetupObj);
        }
    }

    private UISkillTile CreateSkillTileButton()
    {
        // The prefab is loaded from Resources on every call, parented under the pool, and reset to
        // unit scale.
        GameObject new_ui = Instantiate(Resources.Load<GameObject>("Prefabs/UI/InGame/UISkillTile"), Vector3.zero, Quaternion.identity, transform);
        new_ui.transform.SetParent(transform);
        new_ui.transform.localScale = Vector3.one;

        var uiTile = new_ui.GetComponent<UISkillTile>();

        // If the prefab lacks the component, one is added, so the caller never gets null here.
        if (uiTile == null)
        {
            uiTile = new_ui.AddComponent<UISkillTile>();
        }

        return uiTile;
    }

    public void HoverSkillTileButtonWhenDeselected(bool wasCanceled)
    {
        // After a cancel, the recorded object is restored only while it is still active.
        if(wasCanceled && _wasHovered != null && _wasHovered.activeSelf == true)
        {
            UICamera.hoveredObject = _wasHovered;
            return;
        }

        // The loop keeps overwriting, so it ends on the last activated tile: activated tiles 1 and
        // 3 give 3. With none activated it stays 0, and an empty list throws.
        int firstEnabledIndex = 0;

        for (int i = 0; i < _skillTileList.Count; i++)
        {
            if (_skillTileList[i].IsActivated)
            {
                firstEnabledIndex = i;
            }
        }

        _skillTileList[firstEnabledIndex].HoverSetupButtonDirectly();
        // Clears the record so a later cancel does not reuse a stale object.
        _wasHovered = null;
    }

    public void HoverSkillTileButtonOfEnabled()
    {
        // Hovers the first activated tile in list order and stops.
        foreach (var tile in _skillTileList)
        {
            if (tile.IsActivated)
            {
                tile.HoverSetupButtonDirectly();
                return;
            }
        }
    }

    public void RecordHovered()
    {
        // Saves the current hover for HoverSkillTileButtonWhenDeselected to restore.
        _wasHovered = UICamera.hoveredObject;
    }
}
