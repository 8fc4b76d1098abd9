// Stand-in for A* Pathfinding Project's namespace Pathfinding.Util, which AIPathMod names in a
// `using` but takes nothing from; a namespace needs a type to be seen from another assembly.
namespace Pathfinding.Util
{
	internal static class UtilNamespace
	{
	}
}
