/// <summary>
/// The player character: a mover on the object tagged "Character", found by the flock, the dog and
/// followers.
/// </summary>
public class Character : MoveOnSpline {
}
