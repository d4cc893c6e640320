using System;
using UnityEngine;

/// <summary>
/// A SoundPool with one pool per surface. The inherited clips are the default pool, used as well
/// for a surface that has no pool of its own.
/// </summary>
public class SoundPoolMulti : SoundPool {
	[Serializable]
	public class Pool {
		public SurfaceType surface;
		public AudioClip[] clips;
	}
	public Pool[] pools;
	AudioClip[] current;

	protected override AudioClip[] Clips => current ?? clips;

	public void SetPool(SurfaceType material) {
		var pool = Array.Find(pools, p => p.surface == material);
		current = pool != null ? pool.clips : null;
	}

	public void SetDefaultPool() {
		current = null;
	}
}
