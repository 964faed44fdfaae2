// Stand-in for the Kino image effects (Kino, Kino.ColorGrading): the game names the namespaces but calls nothing in them.
namespace Kino
{
    internal static class KinoNamespace { }
}

namespace Kino.ColorGrading
{
    internal static class ColorGradingNamespace { }
}
