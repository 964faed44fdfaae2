using UnityEngine;

/// <summary>
/// The root of one attic room: its interactable objects and the x range Sara may walk in.
/// </summary>
public class AtticRoomGroup : MonoBehaviour
{
    [SerializeField]
    private AtticObject[] _atticObjects;
    [SerializeField]
    private float _playableMinX = -5f;
    [SerializeField]
    private float _playableMaxX = 5f;

    /// <summary>
    /// With none set, the room's own child objects are used.
    /// </summary>
    public AtticObject[] AtticObjects
    {
        get
        {
            if (_atticObjects == null || _atticObjects.Length == 0)
                _atticObjects = GetComponentsInChildren<AtticObject>(true);
            return _atticObjects;
        }
    }

    public Vector2 GetPlayableRangeX()
    {
        return new Vector2(_playableMinX, _playableMaxX);
    }
}
