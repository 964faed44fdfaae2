// Stand-in for DOTween (DG.Tweening): the game names the namespace but calls nothing in it.
namespace DG.Tweening
{
    internal static class DOTween { }
}
