using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves a transform to specified target (a transform again) by the time of duration. using easing type
/// </summary>
public class MoveTo : MonoBehaviour {

    /// <summary>
    /// All the available mouse buttons we should be handling input from.
    /// </summary>
    public enum MouseButton {
        Left = 0,
        Right = 1,
        Middle = 2,
        None = 3
    }

    public MouseButton useClick = MouseButton.None;

    [SerializeField]
    private float duration = 1f;

    public Transform target;
    public GoEaseType easeType = GoEaseType.CubicIn;

    public float Duration { get => currentDuration; set => currentDuration = value; }
    float currentDuration;
    private void ResetDuration () { currentDuration = duration; }

    protected Transform moveThisTransform;

    public virtual bool isMoving { get; protected set; }

    public Subscription startEvent;
    public UnityEvent startedEvent, finishEvent;

    private AbstractGoTween tween;

    protected virtual void Start () {
        tween = null;
        ResetDuration ();
        moveThisTransform = transform;
        startEvent.Action = new UnityAction (StartMoveOnEvent);
    }

    private void Update () {
        if (useClick != MouseButton.None && Input.GetMouseButtonUp ((int) useClick)) {
            var screenClick = Input.mousePosition;
            // The z depth is the camera's distance to the z = 0 plane so the click is projected
            // onto that plane.
            screenClick.z = -Camera.main.transform.position.z;
            var worldClick = Camera.main.ScreenToWorldPoint (screenClick);
            worldClick.z = Camera.main.transform.position.z;
            StartMove (worldClick);
        }
    }

    public virtual void StartMoveOnEvent () {
        StartMove ();
    }

    public virtual bool StartMove () {
        return target == null ? false : StartMove (target.position);
    }

    public virtual bool StartMove (Transform tempTarget) {
        return tempTarget == null ? false : StartMove (tempTarget.position);
    }

    public virtual bool StartMove (Vector3 position) {
        // this is only here to check if we're close enough to start a tween
        if (Vector3.Distance (moveThisTransform.position, position) < .1) { return false; }

        isMoving = true;

        if (tween != null) { // remove leftovers of a previous move
            // The previous tween is destroyed first so its completion handler cannot fire
            // finishEvent for a move that was replaced.
            tween.destroy ();
            Go.removeTween (tween);
        }
        tween = GetTween (position);

        tween.setOnCompleteHandler ((c) => {
            OnMoveFinished ();
        });

        Go.addTween (tween);
        tween.play ();

        startedEvent.Invoke ();

        // Duration set from code applies to one move only and falls back to the serialized value
        // afterwards.
        ResetDuration ();

        return true;
    }

    protected virtual AbstractGoTween GetTween (Vector3 position) {
        return new GoTween (moveThisTransform,
            Duration,
            new GoTweenConfig ()
            .position (position)
            .setEaseType (easeType)
            .setUpdateType (GetComponent<Rigidbody> () == null ? GoUpdateType.Update : GoUpdateType.FixedUpdate));
    }

    public void CancelMove () {
        if (!isMoving) { return; }
        if (tween != null) { // remove leftovers of a previous move
            tween.destroy ();
            Go.removeTween (tween);
        }
        // Cancelling fires no finishEvent.
        isMoving = false;
    }

    public void OnMoveFinished () {
        isMoving = false;
        finishEvent.Invoke ();
    }

    /// <summary>
    /// Ensures we don't have the callback called after the gameobject is destroyed
    /// </summary>
    private void OnDestroy () {
        if (tween != null) {
            tween.setOnCompleteHandler (null);
            tween.destroy ();
        }
    }
}
