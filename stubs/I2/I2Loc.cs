// Stand-in for I2 Localization's I2.Loc namespace (plain): the game's files import it; no member of it is called, so it holds only an internal marker.
namespace I2.Loc
{
    internal static class NamespaceMarker { }
}
