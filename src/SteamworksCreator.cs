using Steamworks;
using UnityEngine;

/// <summary>
/// Starts the Steam API while its object is active; Managers turns the object on only where
/// Steamworks is used. It is kept across scene loads.
/// </summary>
public class SteamworksCreator : MonoBehaviour
{
    private bool _isInitialized;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        if (_isInitialized)
            return;

        _isInitialized = SteamAPI.Init();
        if (!_isInitialized)
            Debug.Log("[Steamworks] SteamAPI.Init failed - Steam client is not running");
    }
}
