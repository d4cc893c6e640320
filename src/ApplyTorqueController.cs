/*
 * Passes wind and spline-shaping notifications on to every ApplyTorque in the components array.
 * Start looks up the SplineEvents on the spline of the StayOnSpline in a parent. The shaping
 * handler is added only while the renderer is visible and is removed when it becomes invisible or
 * is destroyed. Both forwarders do nothing while this pooled component is inactive or disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class ApplyTorqueController : PooledDeactivatable
{
    public ApplyTorque[] components;
    SplineEvents shapeEvents;
    private void Start()
    {
        // If the parent's spline is unset, shapeEvents stays null and the visibility handlers do
        // nothing.
        if (gameObject.GetComponentInParent<StayOnSpline>().Spline)
        {
            shapeEvents = gameObject.GetComponentInParent<StayOnSpline>().Spline.GetComponent<SplineEvents>();
        }
    }

    public void ApplyWind(Vector3 direction, float strength)
    {
        if(!isActiveAndEnabled)
        {
            return;
        }
        for (int i = 0; i < components.Length; i++)
        {
            components[i].ApplyWind(direction, strength);
        }
    }

    private void OnBecameVisible()
    {
        if(shapeEvents)
        {
            shapeEvents.AddShapingStarted(OnShapingStarted);
        }
    }

    private void OnBecameInvisible()
    {
        if (shapeEvents)
        {
            shapeEvents.RemoveShapingStarted(OnShapingStarted);
        }
    }

    private void OnDestroy()
    {
        // Removing the handler here keeps the spline's event list from holding a destroyed object.
        if (shapeEvents)
        {
            shapeEvents.RemoveShapingStarted(OnShapingStarted);
        }
    }

    void OnShapingStarted()
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        for (int i = 0; i < components.Length; i++)
        {
            // On each shaping start, every component gets the current world position.
            components[i].Apply(transform.position);
        }
    }
}
