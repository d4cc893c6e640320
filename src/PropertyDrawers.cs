/*
 * Marker attributes that carry data for inspector drawers. DropdownAttribute stores a property
 * name and an allowEmpty flag, which defaults to true. FlagFieldAttribute holds no data and acts
 * only as a tag.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class DropdownAttribute : PropertyAttribute
{
    public DropdownAttribute(string propertyName, bool allowEmpty = true)
    {
        this.propertyName = propertyName;
        this.allowEmpty = allowEmpty;
    }

    public string propertyName { get; private set; }
    public bool allowEmpty { get; private set; }
}

public class FlagFieldAttribute : PropertyAttribute
{
    public FlagFieldAttribute()
    {

    }
}
