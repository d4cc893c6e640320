using UnityEngine;

/// <summary>
/// Writes the wave pattern's shift and strength (0..1, 1 is full) to its renderer's material.
/// </summary>
public class Wave : MonoBehaviour {
	Renderer rend;

	void Awake() {
		rend = GetComponent<Renderer>();
	}

	public void SetWaveOffset(float offset) {
		rend.material.SetFloat(ShaderProperyIDs._WaveOffset, offset);
	}

	public void SetWaveFade(float fade) {
		rend.material.SetFloat(ShaderProperyIDs._FadeWave, fade);
	}
}
