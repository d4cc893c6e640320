/*
 * Holds the data an inspector drawer needs to show a button that calls a method. ButtonAttribute
 * goes on a ButtonCallback field and stores the method name, the button label and the binding
 * flags for the reflection lookup.
 */
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class ButtonAttribute : PropertyAttribute
{
    public string methodName;
    public string buttonName;
    public BindingFlags flags;
    /// <summary>
    /// The default flags are Instance and Public, so a private or static method is found only when
    /// matching flags are passed.
    /// </summary>
    public ButtonAttribute(string methodName, string buttonName,
        BindingFlags flags = BindingFlags.Instance
        | BindingFlags.Public)
    {
        this.methodName = methodName;
        this.buttonName = buttonName;
        this.flags = flags;
    }
    /// <summary>
    /// The label defaults to the method name itself.
    /// </summary>
    public ButtonAttribute(string methodName) : this(methodName, methodName, BindingFlags.Instance
        | BindingFlags.Public)
    { }
    public ButtonAttribute(string methodName, BindingFlags flags) : this(methodName, methodName, flags)
    { }
}

[Serializable]
public class ButtonCallback
{
    /// <summary>
    /// Not saved with the object; the parameterless constructor leaves it true.
    /// </summary>
    [NonSerialized]
    public bool available;
    public ButtonCallback()
    {
        available = true;
    }
    public ButtonCallback(bool available)
    {
        this.available = available;
    }
}
