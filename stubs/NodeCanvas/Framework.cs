// Stand-in for NodeCanvas: the game imports NodeCanvas.Framework and uses nothing from it.
namespace NodeCanvas.Framework { }
