/// <summary>
/// Something that moves by itself and can be told to stop.
/// </summary>
public interface IMovement {
	bool moving { get; }
	void stop();
}
