/*
 * Drives one board tile widget bound to either a RoomTile or a FacilTile. Init fills the name,
 * title colour and sound name; room tiles also get capacity dots filled with visitor thumbnails.
 * UpdateTileInfo checks the stored tile's runtime type to refresh the dots and, in today-log mode,
 * spawn visitor characters. Those characters are kept in _charsVisitor and destroyed on disable or
 * on the next spawn.
 */
using MoreMountains.Feedbacks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

using Random = System.Random;

public class UIBoardTileBase : MonoBehaviour
{
    [SerializeField] UILabel _tileName;
    [SerializeField] UISprite _tileTitleBg;
    [SerializeField] UISprite _tileImage;
    [SerializeField] UISprite _tileBg;
    [SerializeField] List<UICharacterThumb> _capacityThumbs;
    [SerializeField] UIGrid _capacityGrid;
    [SerializeField] UISprite _capacityBg;
    [SerializeField] GameObject[] _spinePosition;
    [SerializeField] GameObject[] _spineRange;

    List<CharacterForTodayLog> _charsVisitor = new List<CharacterForTodayLog>();

    bool _isOnTodayLog;

    /// <summary>
    /// Holds a RoomTile or FacilTile; UpdateTileInfo compares exact runtime types, so an object of
    /// any other type only produces the log message.
    /// </summary>
    object _refTile;
    public object RefTile { get { return _refTile; } }

    float _capacityThumbScale;

    #region Unity functions

    private void Awake()
    {
        // Caches the thumbnail's authored scale so the pop-in tween in SetCapacityDot returns to
        // it; _capacityThumbs needs at least one entry.
        _capacityThumbScale = _capacityThumbs[0].transform.localScale.x;
    }

    #endregion // Unity functions

    #region RoomTile

    public void Init(RoomTile roomTile, bool isOnTodayLog = false)
    {
        SetTileInfo(roomTile);

        _refTile = roomTile;
        _isOnTodayLog = isOnTodayLog;
    }

    void SetTileInfo(RoomTile roomTile)
    {
        RoomTileData tileBase = TableDataManager.Instance.FindRoomTileData(roomTile.UName);
        string tileImageFile = tileBase.cardImgName;

        _tileName.text = roomTile.L10N_Name;

        // The title background colour is set only when a tile image is assigned.
        if (_tileImage != null)
        {
            _tileTitleBg.color = UIColor.Brown500;
        }

        _sfxName = tileBase.sfxName;

        SetCapacityDot(roomTile);
    }

    public void UpdateTileInfo()
    {
        if (_refTile.GetType() == typeof(RoomTile))
        {
            var roomTile = (RoomTile)_refTile;

            SetCapacityDot(roomTile);

            if (_isOnTodayLog)
                ShowVisitorCharactersInRoom(roomTile);
        }
        else if (_refTile.GetType() == typeof(FacilTile))
        {
            var facilTile = (FacilTile)_refTile;

            if (_isOnTodayLog)
                ShowVisitorCharactersInFacil(facilTile);
        }
        else
            Debug.Log("The type of this tile isn't <RoomTile> or <FacilTile>.");
    }

    void SetCapacityDot(RoomTile roomTile)
    {
        // 방문 캐릭터가 있을 때 -> 수용인원 수 만큼 도트 표시
        var visitors = roomTile.Visitors;
        // Capacity 3 with one visitor and 5 thumbs gives thumb 0 showing the visitor, 1–2 empty,
        // and 3–4 hidden.
        for (int i = 0; i < _capacityThumbs.Count; i++)
        {
            // 현재 타일의 수용인원보다 작은 도트일 때
            if (i < roomTile.Capacity)
            {
                _capacityThumbs[i].gameObject.SetActive(true);

                // 방문 캐릭터가 있을 때
                if (i < visitors.Count)
                {
                    _capacityThumbs[i].SetCharacterThumbnail(visitors[i]);
                    _capacityThumbs[i].transform.localScale = Vector3.one;
                    // The visitor thumbnail is snapped to scale 1 and tweened to the cached scale
                    // over 0.1 s.
                    TweenScale.Begin(_capacityThumbs[i].gameObject, 0.1f, Vector3.one * _capacityThumbScale);
                }
                else
                {
                    _capacityThumbs[i].SetEmpty();
                }
            }
            else
            {
                _capacityThumbs[i].gameObject.SetActive(false);
            }
        }

        _capacityBg.gameObject.SetActive(true);
        // The background fits the capacity: a cell width of 40 and capacity 3 give 40*3 + 20 =
        // 140.
        _capacityBg.width = ((int)_capacityGrid.cellWidth * roomTile.Capacity) + 20;

        _capacityGrid.gameObject.SetActive(true);
        _capacityGrid.Reposition();
    }
    #endregion // RoomTile

    #region FacilTile

    public void Init(FacilTile facilTile, bool isOnTodayLog = false)
    {
        SetTileInfo(facilTile);

        _refTile = facilTile;
        _isOnTodayLog = isOnTodayLog;
    }

    void SetTileInfo(FacilTile facilTile)
    {
        FacilTileData tileBase = TableDataManager.Instance.FindFacilTileData(facilTile.UName);
        string tileImageFile = tileBase.cardImgName;

        _tileName.text = facilTile.L10N_Name;

        if (_tileImage != null)
        {
            _tileTitleBg.color = UIColor.SecondaryDark;
        }

        _sfxName = tileBase.sfxName;

        _capacityBg.gameObject.SetActive(false);
        _capacityGrid.gameObject.SetActive(false);
    }
    #endregion // FacilTile

    public void ResetTile()
    {
        _refTile = null;
    }

    public void SetEmpty()
    {
        _capacityBg.gameObject.SetActive(false);
        _capacityGrid.gameObject.SetActive(false);
    }

    #region Event Listeners

    void OnHover(bool isOver)
    {
        // The title shows only while hovered in the stage view; any other view hides it.
        if (isOver && ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            _tileTitleBg.gameObject.SetActive(true);
        }
        else
        {
            _tileTitleBg.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        _tileTitleBg.gameObject.SetActive(false);
        // Spawned visitor characters are destroyed whenever the tile is disabled in today-log
        // mode.
        if (_isOnTodayLog)
            ResetAllVisitorCharacters();
    }

    #endregion // Event Listeners

    #region Characters Function

    // 타일 위에 머무르는 캐릭터 표시
    void ShowVisitorCharactersInRoom(RoomTile refRoomTile)
    {
        if (refRoomTile == null)
            return;

        var visitors = CharacterManager.Instance.GetCharactersStayedRoomOnPrevPeriod(refRoomTile.BelongingCamp, (sbyte)refRoomTile.PosIndex);
        if (visitors == null)
            return;

        CreateVisitorCharacter(visitors);
    }

    // 타일 위에 머무르는 캐릭터 표시
    void ShowVisitorCharactersInFacil(FacilTile refFacilTile)
    {
        PeriodOfDay curPeriod = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
        var visitors = refFacilTile.VisitorsInPrevPeriod;
        // No visitors are shown outside the day's periods (NONE).
        if (curPeriod == PeriodOfDay.NONE || visitors == null)
            return;

        CreateVisitorCharacter(visitors);
    }

    /// <summary>
    /// Clears earlier visitors, then spawns one character per visitor. Each spawns under the
    /// range's parent, scaled to 29, and is given the range ends and its own slot
    /// _spinePosition[i], so there must be at least as many slots as visitors.
    /// </summary>
    void CreateVisitorCharacter(System.Collections.Generic.List<CharacterInStage> visitors)
    {
        ResetAllVisitorCharacters();
        for (int i = 0; i < visitors.Count; i++)
        {
            var visitor = CharacterCreator.CreateUITodayLogCharacter(visitors[i], _spineRange[0].transform.parent);

            // A new Random each iteration can repeat seeds when created close together, so
            // visitors may land at the same spot. step ranges over 0..9, so the position never
            // reaches _spineRange[1].
            Random random = new Random();
            var step = random.Next(0, 10);
            // A step of 4 puts the visitor 40% of the way from _spineRange[0] to _spineRange[1].
            visitor.transform.localPosition = Vector3.Lerp(_spineRange[0].transform.localPosition, _spineRange[1].transform.localPosition, step*0.1f);
            visitor.transform.localScale = Vector3.one * 29;
            visitor.Init(visitors[i], _spineRange[0].transform.localPosition, _spineRange[1].transform.localPosition, _spinePosition[i].transform.localPosition, i);
            _charsVisitor.Add(visitor);
        }
    }

    void ResetVisitorCharacter(CharacterForTodayLog visitor)
    {
        if (_charsVisitor.Contains(visitor))
        {
            _charsVisitor.Remove(visitor);
            visitor.Destroy();
        }
    }

    public void ResetAllVisitorCharacters()
    {
        if (_charsVisitor.Count != 0)
        {
            // Walks backward because each call removes its entry from _charsVisitor.
            for (int i = _charsVisitor.Count - 1; i >= 0; i--)
            {
                ResetVisitorCharacter(_charsVisitor[i]);
            }
        }
    }

    public Vector2 GetTileImageSize()
    {
        return new Vector2(_tileImage.width, _tileImage.height);
    }

    string _sfxName;
    public string SfxName
    {
        get { return _sfxName; }
    }
    #endregion // Characters Function
}
