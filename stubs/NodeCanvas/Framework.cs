// Stand-in for NodeCanvas: the game imports NodeCanvas.Framework and uses nothing from it.
namespace NodeCanvas.Framework
{
    // A namespace with no type is not written into the built library, so one type keeps it there.
    internal static class Placeholder
    {
    }
}
