// Stand-in for PoolManager's (Path-o-logical Games) PathologicalGames.PoolManager: the scene's
// spawn pools by name (PoolManager.Pools["PoolObject"]); each SpawnPool enters itself in Awake.
using System.Collections.Generic;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}
}
