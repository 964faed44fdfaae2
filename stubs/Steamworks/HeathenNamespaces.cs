// Stand-in for the Steamworks integration asset's namespaces (HeathenEngineering.SteamworksIntegration, its .API, and Heathen.SteamworksIntegration.API): the game's files import them; no member of them is called, so each holds only an internal marker.
namespace HeathenEngineering.SteamworksIntegration
{
    internal static class NamespaceMarker { }
}

namespace HeathenEngineering.SteamworksIntegration.API
{
    internal static class NamespaceMarker { }
}

namespace Heathen.SteamworksIntegration.API
{
    internal static class NamespaceMarker { }
}
