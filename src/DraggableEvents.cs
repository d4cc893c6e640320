/*
 * Drags a body toward the pointer, started by a drag gesture, a Tappable press or a Hoverable
 * enter. BeginDrag creates an anchor object, which either pulls the body through a SpringJoint
 * whose strength grows with drag time, or moves the body straight toward the pointer by a share
 * that depends on drag time. Update reads the pointer from InputManager each frame, moves the
 * anchor, and ends the drag on distance, duration or pointer release. stopDragging destroys the
 * anchor and raises dragStopped. The stopDragged event fires once after the released body comes to
 * rest.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DraggableEvents : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Tooltip(
        "Start draggin OnBeginDrag and end it OnEndDrag events"
    )]
    public bool dragOnDrag = true;
    [Tooltip(
        "Start draggin OnPointerDown and end it OnPointerUp events using a Tappable component"
    )]
    public bool dragOnTap = false;
    [Tooltip(
        "Start draggin OnPointerEnter and end it OnPointerExit events using a Hoverable component"
    )]
    public bool dragOnHover = false;

    public bool sendShapingEvents;

    public delegate void DragHandler();

    /// <summary>
    /// Both events are raised without a null check, so they need a subscriber when their conditions
    /// occur.
    /// </summary>
    public event DragHandler stopDragged;
    public event DragHandler swipeDragged;

    SpringJoint spring;

    public float rigidDrag = 5f;
    public float springStrength = 10f;
    public float springDamper = 0;
    /// <summary>
    /// Maps drag time to spring strength through its from and to pairs. Start replaces both
    /// strengths with springStrength when the from pair is equal.
    /// </summary>
    public MapFloat dragDurationToSpring = new MapFloat(0, 0, 10, 10);

    public bool snapToCenter = false;

    public bool limitToScreen = true;
    public float offsetToCamera = 0;

    public float breakForce = float.PositiveInfinity;

    public bool dragPhysical = true;

    private Vector3 dragOffset;
    [Tooltip("Only for non-physical. [0,1] 0: no movement; 1: set object directly to mouse position ")]
    public MapFloat dragDurationToResponsivness = new MapFloat(0, 1, 1, 0.1f);

    /// <summary>
    /// 0 turns off the distance-based end of a drag.
    /// </summary>
    public float endDragDistance = 0;
    [Tooltip("Wheter or not to keep the center for the endDragDistance calculation at the position " +
             "of OnBeginDrag or to move it along with the dragged object")]
    public bool moveDragCenterAlong = true;
    private Vector3 dragCenter = Vector3.zero;

    /// <summary>
    /// 0 turns off the time limit.
    /// </summary>
    public float maxDragDuration = 0;

    public Rigidbody body { get; private set; }

    Transform dragAnchor;
    Transform anchorPosition;

    public Transform minAnchorPosition;
    public Transform maxAnchorPosition;
    public Rect anchorLimits;

    float initialDrag = -1;
    [HideInInspector]
    public float dragStartTime;

    /// <summary>
    /// Defaults to 0, so an EndDrag carrying pointer id 0 matches before any drag, but IsDragged
    /// still blocks it.
    /// </summary>
    int dragPointerId;

    [HideInInspector]
    public float pointerDeltaX;
    /// <summary>
    /// Holds the pointer position from the previous frame, so pointerDeltaX is the x change per
    /// frame.
    /// </summary>
    private Vector2 lastPointerPosition = Vector2.zero;

    public bool IsDragged
    {
        get { return dragAnchor != null; }
    }

    private JointBreakNotifier notifier;
    [Tooltip("if true dragging wont work if walking is disabled in gameController")]
    public bool heedGameControllerInput;
    private GameController gameController;
    public UnityEvent dragStarted;
    public UnityEvent dragStopped;
    /// <summary>
    /// Starts true, so a body at rest before any drag raises no stop event.
    /// </summary>
    bool stoppedDrag = true;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        if (body == null)
        {
            body = gameObject.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.drag = rigidDrag;
            body.freezeRotation = true;
        }
        else
        {
            initialDrag = body.drag;
        }

        anchorPosition = transform.Find("anchor position");

        if (dragOnTap)
        {
            Tappable tappable;
            // An existing Tappable is reused; otherwise one is added. Its down and up events then
            // start and end the drag.
            if (GetComponent<Tappable>() == null)
                tappable = gameObject.AddComponent<Tappable>();
            else
                tappable = gameObject.GetComponent<Tappable>();

            tappable.sendWorldPoint = true;

            tappable.downEvent.AddListener(BeginDrag);
            tappable.upEvent.AddListener(EndDrag);
        }

        if (dragOnHover)
        {
            Hoverable hoverable;
            if (GetComponent<Hoverable>() == null)
                hoverable = gameObject.AddComponent<Hoverable>();
            else
                hoverable = gameObject.GetComponent<Hoverable>();

            hoverable.sendWorldPoint = true;

            // Hover drags only register a start; Update ends them when the pointer is released.
            hoverable.enterEvent.AddListener(BeginDrag);
        }
    }

    public void Start()
    {
        gameController = GameController.Instance;

        // An equal from pair would leave no time range to map, so the spring is held at
        // springStrength throughout.
        if (dragDurationToSpring.from[0] == dragDurationToSpring.from[1])
        {
            dragDurationToSpring.to[0] = dragDurationToSpring.to[1] = springStrength;
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (dragAnchor != null)
        {
            Gizmos.color = Color.black;
            Gizmos.DrawCube(dragAnchor.position, dragAnchor.lossyScale);

            SpringJoint spring = dragAnchor.GetComponent<SpringJoint>();
            if (spring)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawCube(dragCenter, Vector3.one);
                Gizmos.color = Color.white;
                Gizmos.DrawWireSphere(dragCenter, endDragDistance);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (dragOnDrag)
            BeginDrag(new TouchData(gameObject, eventData.pointerCurrentRaycast.worldPosition, eventData.pointerId));
    }

    /// <summary>
    /// Left empty because Update tracks the pointer through InputManager.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (dragOnDrag)
            EndDrag(new TouchData(gameObject, eventData.pointerCurrentRaycast.worldPosition, eventData.pointerId));
    }

    public void BeginDrag(TouchData touchData)
    {
        if (IsDragged)
            return;
        // With heedGameControllerInput set, no drag starts while the GameController disallows
        // movement.
        if (heedGameControllerInput && !gameController.AllowMovement)
            return;
        if (sendShapingEvents)
        {
            gameController.AnnounceShaping();
        }

        dragStartTime = Time.time;
        dragPointerId = touchData.id;
        lastPointerPosition = InputManager.Instance.GetPointerPosition(touchData.id);

        dragAnchor = new GameObject(name + " Drag Anchor").transform;
        Rigidbody anchorBody = null;
        spring = null;

        if (dragPhysical)
        {
            anchorBody = dragAnchor.gameObject.AddComponent<Rigidbody>();
            spring = dragAnchor.gameObject.AddComponent<SpringJoint>();

            notifier = dragAnchor.gameObject.AddComponent<JointBreakNotifier>();
            notifier.onJointBreak += OnJointBreak;
        }

        body.drag = rigidDrag;
        if (snapToCenter)
        {
            dragAnchor.position = transform.position;
        }
        else if (anchorPosition)
        {
            dragAnchor.position = anchorPosition.position;
        }
        else
        {
            dragAnchor.position = touchData.worldPoint;

            if (minAnchorPosition != null && maxAnchorPosition != null)
            {
                dragAnchor.position = ExtensionMethods.StayInsideLimits2D(dragAnchor.position, minAnchorPosition.position, maxAnchorPosition.position);
            }
        }

        // The offset is kept so a non-physical drag holds the grab point where it was picked up. z
        // is zeroed so only x and y are offset.
        dragOffset = transform.position - dragAnchor.position;
        dragOffset.z = 0;
        dragCenter = dragAnchor.position;

        if (dragPhysical)
        {
            anchorBody.useGravity = false;
            anchorBody.isKinematic = true;

            spring.connectedBody = body;
            // The spring starts at the first to value and, in SetDragPosition, rises with drag
            // time.
            spring.spring = dragDurationToSpring.to[0];
            spring.damper = springDamper;
            spring.breakForce = breakForce;
        }

        stoppedDrag = false;

        dragStarted.Invoke();
    }

    void Update()
    {
        if (IsDragged)
        {
            Vector2 pointerPosition = InputManager.Instance.GetPointerPosition(dragPointerId);
            pointerDeltaX = pointerPosition.x - lastPointerPosition.x;
            lastPointerPosition = pointerPosition;
            SetDragPosition(GetWorldPoint(pointerPosition));

            if (moveDragCenterAlong)
            {
                // In physical mode the center follows the body's spring attach point in world
                // space; otherwise it follows the anchor.
                if (dragPhysical)
                    dragCenter = spring.connectedBody.transform.TransformPoint(spring.connectedAnchor);
                else
                    dragCenter = dragAnchor.position;
            }

            // For example, with endDragDistance 2, the drag ends once the pointer's world point is
            // 2.5 units from the center.
            if (endDragDistance > 0 && endDragDistance < Vector3.Distance(dragCenter, GetWorldPoint(pointerPosition)))
            {
                // The no-argument EndDrag uses dragPointerId, so its id check always matches the
                // current drag.
                EndDrag();
            }

            if (dragOnHover)
            {
                if (InputManager.Instance.IsPointerUp(dragPointerId))
                {
                    EndDrag();
                }
            }

            // With maxDragDuration 3, a drag ends on the first frame after 3 seconds.
            if (maxDragDuration > 0 && Time.time - dragStartTime > maxDragDuration)
            {
                EndDrag();
            }
        }

        // Once the body sleeps after a release the stop event fires once; stoppedDrag stays true
        // until the next BeginDrag, and starts true, so a body resting before any drag sends none.
        if (!IsDragged && body.IsSleeping() && !stoppedDrag)
        {
            //case where component is in prefab environment. AnimationTimer workaround
            if (GetComponentInParent<SplineUpdater>())
                stopDragged();
            
            // Set even when no SplineUpdater is found, so the check does not repeat every frame.
            stoppedDrag = true;
        }
    }


    private void SetDragPosition(Vector3 position)
    {
        float currentDragTime = Time.time - dragStartTime;

        if (!dragPhysical)
        {
            Vector3 newAnchorPos = position + dragOffset;
            Vector3 delta = newAnchorPos - transform.position;
            // If the map gives 0.5, the object is at x 0 and the target at x 4, then the anchor
            // moves to x 2 this frame, and later frames close the rest.
            Vector3 anchorPos = transform.position + dragDurationToResponsivness.Map(currentDragTime) * delta;

            dragAnchor.position = anchorPos;
            if (body != null)
            {
                // MovePosition moves a Rigidbody through physics rather than setting its
                // transform.
                body.MovePosition(anchorPos);
            }
            else
            {
                transform.position = anchorPos;
            }
        }
        else
        {
            dragAnchor.position = position;

            // Past the end of the from range the spring keeps its last mapped strength.
            if (currentDragTime <= dragDurationToSpring.from[1])
            {
                spring.spring = dragDurationToSpring.Map(currentDragTime);
            }
        }
    }

    public void EndDrag()
    {
        // Only the id of the TouchData is read, so the zero world point does not matter.
        EndDrag(new TouchData(gameObject, Vector3.zero, dragPointerId));
    }

    public void EndDrag(TouchData touchData)
    {
        // Releases from other pointers, and calls made when no drag is active, are ignored.
        if (IsDragged && touchData.id == dragPointerId)
        {
            stopDragging();

            if (sendShapingEvents)
            {
                gameController.AnnounceShapingDone();
            }

            ApplyForceOnSwipe swipeComponent = GetComponent<ApplyForceOnSwipe>();
            // swipeDragged fires only when an enabled ApplyForceOnSwipe is on the same object.
            if (swipeComponent != null && swipeComponent.enabled)
                swipeDragged();
        }
    }

    private void OnJointBreak()
    {
        stopDragging();
    }

    private void stopDragging()
    {
        PointerData pointerData =  InputManager.Instance.GetPointerData(dragPointerId);
        // Takes the final x change at release, so listeners can read how fast the pointer was
        // moving.
        pointerDeltaX = pointerData.position.x - lastPointerPosition.x;
        
        // Unsubscribes before the anchor is destroyed, so the handler is not left on the old
        // notifier.
        if(notifier != null) notifier.onJointBreak -= OnJointBreak;
        // Skips the destroy when no anchor exists, for example after the joint has already broken.
        if (dragAnchor)
        {
            Destroy(dragAnchor.gameObject);
            dragAnchor = null;
        }
        if (initialDrag >= 0)
        {
            body.drag = initialDrag;
        }

        dragStopped.Invoke();
    }

    Vector3 GetWorldPoint(Vector2 screenPoint)
    {
        Vector3 pixelPoint = limitToScreen ? (Vector3)screenPoint.Clamp(Camera.main.pixelRect) : (Vector3)screenPoint;

        pixelPoint.z = (transform.position.z - Camera.main.transform.position.z) - offsetToCamera;

        return Camera.main.ScreenToWorldPoint(pixelPoint);
    }

    public void OnDisable()
    {
        // Disabled to prevent redundant executions on scene reset
        if (IsDragged && GameController.LevelActive)
            stopDragging();
    }
}
