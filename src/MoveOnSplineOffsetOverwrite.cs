using UnityEngine;

/// <summary>
/// A class to alter the offset MoveOnSpline applies when entering a spline.
/// It can work relative to the current offset, or use just its own.
/// </summary>
public class MoveOnSplineOffsetOverwrite : MonoBehaviour {
    /// <summary>
    /// Added to the mover's offset when relative is set; otherwise it replaces that offset.
    /// </summary>
    public Vector3 offset;
    public bool relative;
}
