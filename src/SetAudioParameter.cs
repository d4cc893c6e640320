using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Sets an exposed mixer parameter (volumes in dB) to targetParameter. Without a mixer it reads 0
/// and writes nothing.
/// </summary>
public class SetAudioParameter : MonoBehaviour {
	public AudioMixer mixer;
	public string parameterName;
	public float targetParameter;

	protected float Parameter {
		get {
			float value = 0;
			if (mixer != null) mixer.GetFloat(parameterName, out value);
			return value;
		}
		set {
			if (mixer != null) mixer.SetFloat(parameterName, value);
		}
	}

	public virtual void Apply() {
		Parameter = targetParameter;
	}

	/// <summary>
	/// Hands the parameter back to the mixer's snapshot.
	/// </summary>
	public virtual void ResetParameter() {
		if (mixer != null) mixer.ClearFloat(parameterName);
	}
}
