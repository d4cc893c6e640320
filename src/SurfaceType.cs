/// <summary>
/// What a spline's ground is made of; picks the footstep sounds (SplineMaterial, SoundPoolMulti).
/// </summary>
public enum SurfaceType {
	Default,
	Grass,
	Stone,
	Wood
}
