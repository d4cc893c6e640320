/*
 * Builds a row of amount copies of this object to its right, each one spaced by the width of the
 * object's bounds, under a child named "Cloned". Clone first deletes any earlier row. Copies are
 * made from a prototype that has the Duplicate component removed, so they do not clone themselves.
 * Start clones only when no "Cloned" child exists yet.
 */
using UnityEngine;

public class Duplicate : MonoBehaviour
{
    public int amount = 3;

    [Tooltip("postion offset to line")]
    [Button("Clone")]
    public ButtonCallback clone;

    int index;

    void Start()
    {
        if (transform.Find("Cloned") == null)
            Clone();
    }

    public void Clone()
    {
        Clear();

        index = 0;

        Vector3 nextPosition = transform.position;

        var width = ExtensionMethods.GetBounds(gameObject).size.x;

        GameObject proto = Instantiate(this.gameObject, nextPosition, Quaternion.identity);
        // Removing Duplicate from the prototype keeps the copies from running Clone in their own
        // Start.
        DestroyImmediate(proto.GetComponent<Duplicate>());

        GameObject clonedParent = new GameObject("Cloned");
        clonedParent.transform.SetParent(transform);
        clonedParent.transform.localPosition = Vector3.zero;

        for (int i = 0; i < amount; i++)
        {
            // Copies begin one width to the right of the original. With width 2, x 0 and an amount
            // of 3, they land at x 2, 4 and 6.
            nextPosition.x += width;

            GameObject copy = Instantiate(proto, nextPosition, Quaternion.identity);
            copy.name = this.gameObject.name + "(Clone) (" + i + ")";
            copy.transform.SetParent(clonedParent.transform);
        }

        // The prototype is only a template and is destroyed once the row is built.
        DestroyImmediate(proto);
    }

    void Clear()
    {
        Transform cloned = transform.Find("Cloned");
        if (cloned != null)
            DestroyImmediate(cloned.gameObject);
    }
}
