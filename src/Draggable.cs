/*
 * Drags a physics body with the pointer by attaching it, through a SpringJoint, to a kinematic
 * anchor object that follows the pointer in world space. OnBeginDrag creates the anchor and spring
 * for one pointer, OnDrag moves the anchor, and OnEndDrag or a joint break destroys it. A release
 * that comes soon enough after the start pushes the body sideways. If a Rigidbody already exists,
 * its drag is restored after each drag; otherwise Awake adds a body without gravity and with
 * rotation frozen.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

public class Draggable : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public float rigidDrag = 5f;
    public float springStrength = 10f;
    public float springDamper = 0;

    public bool snapToCenter = false;

    public bool limitToScreen = true;
    public float offsetToCamera = 0;

    public float breakForce = float.PositiveInfinity;

    public float swipeImpulseStrength = 100;
    public float swipeDurationThreshold = 0.5f;

    Rigidbody body;

    Transform dragAnchor;
    Transform anchorPosition;

    public Transform minAnchorPosition;
    public Transform maxAnchorPosition;
    public Rect anchorLimits;

    /// <summary>
    /// -1 marks a body that Awake created, whose drag is then never restored.
    /// </summary>
    float initialDrag = -1;
    float dragStartTime;

    /// <summary>
    /// Int32.MinValue matches no pointer until a drag begins, and it is set again after a joint
    /// break.
    /// </summary>
    int dragPointerId = Int32.MinValue;

    public bool IsDragged
    {
        get { return dragAnchor != null; }
    }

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

        // An optional child named "anchor position" gives a fixed grab point.
        anchorPosition = transform.Find("anchor position");
    }

    private void OnDrawGizmos()
    {
        if (dragAnchor != null)
        {
            Gizmos.color = Color.black;
            Gizmos.DrawCube(dragAnchor.position, dragAnchor.lossyScale);

            SpringJoint spring = dragAnchor.GetComponent<SpringJoint>();
            if (spring)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawCube(spring.connectedBody.transform.TransformPoint(spring.connectedAnchor), dragAnchor.lossyScale);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only one drag runs at a time; a second pointer's begin is ignored.
        if (IsDragged)
            return;

        dragStartTime = Time.time;
        dragPointerId = eventData.pointerId;

        dragAnchor = new GameObject(name + " Drag Anchor").transform;
        var anchorBody = dragAnchor.gameObject.AddComponent<Rigidbody>();
        var spring = dragAnchor.gameObject.AddComponent<SpringJoint>();
        // The lambda passes the configured breakForce through to OnJointBreak.
        dragAnchor.gameObject.AddComponent<JointBreakNotifier>().onJointBreak += () => OnJointBreak(breakForce);

        body.drag = rigidDrag;
        // The anchor's start is chosen in order: the body's center, the "anchor position" child,
        // or the pointer's hit point, clamped between the min and max transforms when both are
        // set.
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
            dragAnchor.position = eventData.pointerPressRaycast.worldPosition;

            if (minAnchorPosition != null && maxAnchorPosition != null)
            {
                dragAnchor.position = ExtensionMethods.StayInsideLimits2D(dragAnchor.position, minAnchorPosition.position, maxAnchorPosition.position);
            }
        }

        anchorBody.useGravity = false;
        // The anchor is moved by setting its position, and the spring pulls the connected body
        // after it.
        anchorBody.isKinematic = true;

        spring.connectedBody = body;
        spring.spring = springStrength;
        spring.damper = springDamper;
        spring.breakForce = breakForce;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerId != dragPointerId)
            return;

        dragAnchor.position = GetWorldPoint(eventData.position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.pointerId != dragPointerId)
            return;

        stopDragging();
        // A release within swipeDurationThreshold counts as a swipe. For example, a release after
        // 0.3 s with delta.x -4 applies an impulse of (-100, 0, 0) at the default strength.
        // Mathf.Sign returns 1 for a delta of 0, so a still release pushes right.
        if (Time.time - dragStartTime < swipeDurationThreshold)
        {
            body.AddForce(Vector3.right * Mathf.Sign(eventData.delta.x) * swipeImpulseStrength, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// The anchor's JointBreakNotifier calls this when the spring exceeds breakForce; the default
    /// infinity means it never breaks. The pointer loses the drag, so its later events are ignored.
    /// </summary>
    private void OnJointBreak(float breakForce)
    {
        stopDragging();
        dragPointerId = Int32.MinValue;
    }

    private void stopDragging()
    {
        // Destroying the anchor object removes the spring with it.
        Destroy(dragAnchor.gameObject);
        dragAnchor = null;

        if (initialDrag >= 0)
        {
            body.drag = initialDrag;
        }
    }

    Vector3 GetWorldPoint(Vector2 screenPoint)
    {
        // With limitToScreen, clamping to the camera pixel rect keeps the anchor on screen even
        // when the pointer leaves it.
        Vector3 pixelPoint = limitToScreen ? (Vector3)screenPoint.Clamp(Camera.main.pixelRect) : (Vector3)screenPoint;

        // The z value is the depth gap between the camera and the object, less offsetToCamera.
        // With the object at z 0, the camera at z -10 and an offset of 2, the point is projected 8
        // units from the camera.
        pixelPoint.z = (transform.position.z - Camera.main.transform.position.z) - offsetToCamera;

        return Camera.main.ScreenToWorldPoint(pixelPoint);
    }
}
