using UnityEngine;
using Random = UnityEngine.Random;

/**
 * Randomizes the seed of a particle system on awake so it looks unique.
 * 
 */
public class ParticleRandomizer : MonoBehaviour 
{
	/**
	 * Determines if the seed should be set on all <see cref="ParticleSystem"/> in children as well
	 */
	public bool includeFromChildren = true;

	private void Awake() {
		foreach (var particle in includeFromChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : gameObject.GetComponents<ParticleSystem>()) 
		{
			// The seed can only be changed while the system is stopped, so systems that
			// auto-played are stopped first and restarted afterwards.
			bool playOnAwake = particle.main.playOnAwake;

			if (playOnAwake)
				particle.Stop();

			// The range is non-negative, so the cast to uint never wraps.
			uint randInt = (uint) Random.Range(0, int.MaxValue);
			particle.randomSeed = randInt;

			if (playOnAwake)
				particle.Play();
		}
	}
}
