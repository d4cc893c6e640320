/*
 * Sets inspector bounds on a field and adds the show conditions of ShowWhenAttribute. Float
 * overloads fill fMin and fMax and leave the int pair at 0, and int overloads do the reverse, so a
 * reader has to know which pair was set. Each bounds type comes without a condition, with a
 * property name only, or with a property name, a Condition and a compared value of type bool,
 * float, int, Object or string. The class sits in the global namespace, so with a file-level using
 * of UnityEngine, an unqualified [Range] in global code binds to this class.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class RangeAttribute : ShowWhenAttribute
{
    /// <summary>
    /// Chosen for float arguments or a mix: Range(0, 1.5f) lands here with fMin 0 and fMax 1.5,
    /// while iMin and iMax stay 0.
    /// </summary>
    public RangeAttribute(float min, float max) : base()
    {
        this.fMin = min;
        this.fMax = max;
    }

    public RangeAttribute(float min, float max, string propertyName) : base(propertyName)
    {
        this.fMin = min;
        this.fMax = max;
    }

    /// <summary>
    /// The condition and value go to ShowWhenAttribute, which decides whether the field is shown.
    /// </summary>
    public RangeAttribute(float min, float max, string propertyName, Condition cond, bool value) : base(propertyName, cond, value)
    {
        this.fMin = min;
        this.fMax = max;
    }
    public RangeAttribute(float min, float max, string propertyName, Condition cond, float value) : base(propertyName, cond, value)
    {
        this.fMin = min;
        this.fMax = max;
    }
    public RangeAttribute(float min, float max, string propertyName, Condition cond, int value): base(propertyName, cond, value)
    {
        this.fMin = min;
        this.fMax = max;
    }
    public RangeAttribute(float min, float max, string propertyName, Condition cond, Object value) : base(propertyName, cond, value)
    {
        this.fMin = min;
        this.fMax = max;
    }
    public RangeAttribute(float min, float max, string propertyName, Condition cond, string value) : base(propertyName, cond, value)
    {
        this.fMin = min;
        this.fMax = max;
    }


    /// <summary>
    /// Chosen for int literals: Range(0, 10) sets only iMin and iMax, and fMin and fMax stay 0.
    /// </summary>
    public RangeAttribute(int min, int max) : base()
    {
        this.iMin = min;
        this.iMax = max;
    }

    public RangeAttribute(int min, int max, string propertyName) : base(propertyName)
    {
        this.iMin = min;
        this.iMax = max;
    }

    public RangeAttribute(int min, int max, string propertyName, Condition cond, bool value) : base(propertyName, cond, value)
    {
        this.iMin = min;
        this.iMax = max;
    }
    public RangeAttribute(int min, int max, string propertyName, Condition cond, float value) : base(propertyName, cond, value)
    {
        this.iMin = min;
        this.iMax = max;
    }
    public RangeAttribute(int min, int max, string propertyName, Condition cond, int value): base(propertyName, cond, value)
    {
        this.iMin = min;
        this.iMax = max;
    }
    public RangeAttribute(int min, int max, string propertyName, Condition cond, Object value) : base(propertyName, cond, value)
    {
        this.iMin = min;
        this.iMax = max;
    }
    public RangeAttribute(int min, int max, string propertyName, Condition cond, string value) : base(propertyName, cond, value)
    {
        this.iMin = min;
        this.iMax = max;
    }
    
    /// <summary>
    /// Only one of the two pairs is set by any constructor; the other keeps its default of 0.
    /// </summary>
    public float fMin, fMax;
    public int iMin, iMax;
}
