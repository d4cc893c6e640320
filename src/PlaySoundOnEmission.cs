using UnityEngine;

/**
 * Play sound at first emission.
 **/
[RequireComponent(typeof(ParticleSystem))]
public class PlaySoundOnEmission : MonoBehaviour
{
	public GameObject soundObject;

	public float delay;


	private ParticleSystem system = null;
	
	private bool wasEmitting = false;
	
	private ParticleSystem.Particle[] particles;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		InitializeIfNeeded();
	}
	
	/// <summary>
	/// LateUpdate is called as the last thing every frame.
	/// </summary>
	private void LateUpdate()
	{
		if (soundObject == null)
			return;

		// Particles are counted every frame into the buffer that was allocated once.
		int count = system.GetParticles(particles);

		// Sound is triggered only on the change from no particles to some, and again only after
		// the count has reached zero.
		if (!wasEmitting && count > 0)
		{
			wasEmitting = true;

			// Invoke calls by name, so renaming PlayAudio breaks this without a compile error.
			Invoke("PlayAudio", delay);
		}
		else if (wasEmitting && count <= 0)
		{
			wasEmitting = false;
		}
	}

	private void PlayAudio()
	{
		soundObject.StartAudio(false);
	}
	
	/// <summary>
	/// Initializes all required components if needed.
	/// </summary>
	private void InitializeIfNeeded()
	{
		if (system == null)
			system = GetComponent<ParticleSystem>();

		// The buffer is sized from maxParticles at start; a larger maxParticles later means
		// GetParticles returns at most the old size.
		if (particles == null || particles.Length < system.main.maxParticles)
			particles = new ParticleSystem.Particle[system.main.maxParticles];
	}
}
