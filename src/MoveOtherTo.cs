/*
 * Applies the MoveTo tween to another transform instead of its own, optionally starting the move
 * each time the component is enabled.
 */
using UnityEngine;

public class MoveOtherTo : MoveTo {
    [SerializeField] protected Transform other;
    public bool playOnAwake;
    bool started;

    public Transform Other { get => other;
        set {
            other = value;
            if (other != null) { moveThisTransform = other; }
        }
    }

    protected override void Start () {
        // OnEnable may have run this already; running it again would drop the move it started.
        if (started) { return; }
        started = true;
        base.Start ();
        if (other != null) { moveThisTransform = other; }
    }

    protected virtual void OnEnable () {
        // Runs Start early when enabling comes first, so moveThisTransform and the duration are
        // set before playOnAwake starts a move.
        if (moveThisTransform == null) { Start (); }
        if (playOnAwake) { StartMove (); }
    }

    public override bool StartMove () {
        if (other != null && target != null) { return StartMove (target); }
        return false;
    }
}
