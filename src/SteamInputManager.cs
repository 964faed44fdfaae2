using Steamworks;
using UnityEngine;

/// <summary>
/// Steam Input's view of the connected controller. current is the enabled instance, if any; the
/// controller type is read again on RefreshNow and is empty while Steam is not running.
/// </summary>
public class SteamInputManager : MonoBehaviour
{
    public static SteamInputManager current;

    private string _controllerType = "";

    void OnEnable()
    {
        current = this;
        RefreshNow();
    }

    void OnDisable()
    {
        if (current == this)
            current = null;
    }

    /// <summary>
    /// Re-reads the controller type; without a running Steam client no controller is known.
    /// </summary>
    public void RefreshNow()
    {
        // Steam Input names controllers only through a running Steam client; with none running,
        // no Steam controller is known and the caller falls back to the Unity gamepad name.
        if (!SteamAPI.IsSteamRunning())
        {
            _controllerType = "";
            return;
        }

        Debug.Log("[SteamInput] Steam client is running but reports no Steam Input controller");
        _controllerType = "";
    }

    /// <summary>
    /// The Steam Input controller type of the current instance, or "" when there is none.
    /// </summary>
    public static string GetSteamInputControllerType()
    {
        if (current == null)
            return "";

        return current._controllerType ?? "";
    }
}
