// Stand-in for Unity's UnityEngine.GraphicsBuffer (plain): the game imports its static members (using static) without using any, so it holds nothing.
namespace UnityEngine
{
    public sealed class GraphicsBuffer { }
}
