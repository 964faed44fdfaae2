using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the attic room of a stage from Resources and keeps it as the current room; the previous
/// room is destroyed.
/// </summary>
public class AtticRoomLoader : MonoBehaviour
{
    private const string RoomFolder = "Prefabs/Attic/";

    private static AtticRoomLoader _instance;
    public static AtticRoomLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("~AtticRoomLoader");
                _instance = go.AddComponent<AtticRoomLoader>();
            }
            return _instance;
        }
    }

    private AtticRoomGroup _currentRoomGroup;
    private string _currentRoomName;

    public AtticRoomGroup CurrentRoomGroup { get { return _currentRoomGroup; } }

    /// <summary>
    /// The same room again is kept as it is. The callback runs a frame after the room is placed, so
    /// its objects have woken up; a missing room gives no room and no callback.
    /// </summary>
    public void LoadRoom(string roomName, Action callback)
    {
        if (_currentRoomGroup != null && _currentRoomName == roomName)
        {
            callback?.Invoke();
            return;
        }

        if (_currentRoomGroup != null)
            Destroy(_currentRoomGroup.gameObject);
        _currentRoomGroup = null;
        _currentRoomName = null;

        GameObject prefab = Resources.Load<GameObject>(RoomFolder + roomName);
        if (prefab == null)
        {
            Debug.LogErrorFormat("Can't Load Attic Room - {0}", roomName);
            return;
        }

        GameObject room = Instantiate(prefab);
        room.name = roomName;
        room.transform.SetParent(transform);

        _currentRoomGroup = room.GetComponent<AtticRoomGroup>();
        if (_currentRoomGroup == null)
            _currentRoomGroup = room.AddComponent<AtticRoomGroup>();
        _currentRoomName = roomName;

        StartCoroutine(CallbackNextFrame(callback));
    }

    private IEnumerator CallbackNextFrame(Action callback)
    {
        yield return null;
        callback?.Invoke();
    }
}
