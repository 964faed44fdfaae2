/*
 * Shows the facility tiles newly unlocked in each camp. On Show it asks the tile manager for each
 * camp's new tiles, instantiates their prefabs under that camp's table and repositions the tables.
 * On Close it fades the panel out, and when the fade ends it runs the stored callback, destroys
 * every tile it created and closes the base popup. The two lists hold the tile groups created
 * since the last Close.
 */
using System.Collections.Generic;

using UnityEngine;

public class NewFacilNoticePopup : FunctionPopupBase
{
  private static NewFacilNoticePopup _instance;

  [SerializeField] private UITable[] _tableTiles;
  [SerializeField] private UIPanel _popupPanel;

  System.Action _callbackClose;

  public static NewFacilNoticePopup Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = CreateWindow<NewFacilNoticePopup>("Prefabs/UI/Popups/NewFacilNoticePopup");
      } //if : 인스턴스 필요

      return _instance;
    } //getter : insance
  }

  public override void Show(System.Action callback = null)
  {
    // Alpha is restored because Close fades the panel to 0 and leaves it there.
    _popupPanel.alpha = 1;

    _callbackClose = callback;

    InitFacilInfo(CampType.MOUNTAIN);
    InitFacilInfo(CampType.SEASIDE);

    base.Show();

    // Runs after the tiles of both camps have been parented, so each table lays out its new
    // children.
    foreach (UITable tileTable in _tableTiles)
      tileTable.Reposition();
  }

  public override void Close(System.Action callback = null)
  {
    // Closing waits for the 0.1 second fade. The callback from Show runs first, and the one passed
    // here is forwarded to base.Close.
    TweenAlpha.Begin(_popupPanel.gameObject, .1f, 0).SetOnFinished(() =>
    {
      _callbackClose?.Invoke();
      ResetAllLists();
      base.Close(callback);
    });
  }

  /// <summary>
  /// Tile groups created for the mountain and seaside camps, emptied and destroyed by
  /// ResetAllLists.
  /// </summary>
  List<UIBoardTileGroup> _tileListInMou = new List<UIBoardTileGroup>();
  List<UIBoardTileGroup> _tileListInSea = new List<UIBoardTileGroup>();

  void InitFacilInfo(CampType campType)
  {
    //이번주 신설 시설 정보를 얻어와서, 팝업에 넣어본다!
    List<FacilTile> newFacilTiles = InnTileManager.Instance.GetNewUnlockedFacilTiles(campType);

    foreach (FacilTile facilTile in newFacilTiles)
    {
      Debug.Log(facilTile.L10N_Name);
      UIBoardTileGroup addedGroup = LoadBoardTileGroup(facilTile.PrefabName, campType);

      if (addedGroup == null)
        continue;

      if (campType == CampType.MOUNTAIN)
        _tileListInMou.Add(addedGroup);
      else
        _tileListInSea.Add(addedGroup);
    } //loop : every facil tile
  }

  UIBoardTileGroup LoadBoardTileGroup(string tilePrefabName, CampType campType)
  {
    // A missing prefab returns null, which the caller leaves out of the camp's list.
    Object tilePrefab = Resources.Load("Prefabs/InnBoardTiles/" + tilePrefabName);

    if (tilePrefab == null)
    {
      Debug.Log("'" + tilePrefabName + "' doesn't exist.");
      return null;
    }

    GameObject tileInstance =
    UnityEngine.Object.Instantiate(tilePrefab, Vector3.zero, Quaternion.identity) as GameObject;

    // The camp enum value is cast to an index into _tableTiles, so the array order must follow the
    // CampType values.
    tileInstance.transform.SetParent(_tableTiles[(int)campType].transform);
    tileInstance.transform.localScale = Vector3.one * .8f;
    tileInstance.transform.localPosition = Vector3.zero;

    return tileInstance.GetComponent<UIBoardTileGroup>();
  }

  void ResetAllLists()
  {
    if (_tileListInMou.Count != 0)
    {
      // Walking from the end lets RemoveAt drop each entry without shifting the ones still to
      // visit.
      for (int itemLoop = _tileListInMou.Count - 1; itemLoop >= 0; itemLoop--)
      {
        UIBoardTileGroup removeTarget = _tileListInMou[itemLoop];

        _tileListInMou.RemoveAt(itemLoop);
        Destroy(removeTarget.gameObject);
      } //if : IMG 오브젝트 존재
    } //if : 초기화가 필요할 때

    if (_tileListInSea.Count != 0)
    {
      for (int itemLoop = _tileListInSea.Count - 1; itemLoop >= 0; itemLoop--)
      {
        UIBoardTileGroup removeTarget = _tileListInSea[itemLoop];

        _tileListInSea.RemoveAt(itemLoop);
        Destroy(removeTarget.gameObject);
      } //if : IMG 오브젝트 존재
    } //if : 초기화가 필요할 때
  }
}
