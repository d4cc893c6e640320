/*
 * Turns wind strength and direction into two shader floats on the renderer's materials. Start
 * caches the shared materials and sets a zero-strength wind so both floats start from the
 * mappings' base values. A WindListener is required next to this component, and it is expected to
 * call ApplyWind. GetStrengthRange copies the WindManager's range into both mappings' input
 * bounds.
 */
using UnityEngine;

[RequireComponent(typeof(WindListener))]
[RequireComponent(typeof(SpriteReplacer))]
public class ApplyWindToShader : MonoBehaviour
{
    /// <summary>
    /// Names GetStrengthRange as the method for an inspector button labelled "Get Strength Range".
    /// </summary>
    [Button("GetStrengthRange", "Get Strength Range")]
    public ButtonCallback getStrengthRange;
    Material[] materials;
    [HideInInspector]
    public float maxOffset = 0.2f;
    public MapFloat strengthToOffset = new MapFloat(0, 15, 0.2f, 0.2f);
    public MapFloat strengthToBaseOffset = new MapFloat(0, 15, 0, 0f);
    private float offsetFactor = 1;

    void Start()
    {
        var renderer = GetComponent<Renderer>();
        // These are shared materials, so the values set in ApplyWind reach every renderer that
        // uses the same materials.
        materials = renderer.sharedMaterials;
        ApplyWind(Vector3.right, 0);
    }

    public void GetStrengthRange()
    {
        var windManager = Camera.main.GetComponent<WindManager>();
        if (windManager != null)
        {
            // Only the input bounds change; the output values of both mappings are kept.
            strengthToOffset.from[0] = windManager.strengthRange.x;
            strengthToOffset.from[1] = windManager.strengthRange.y;
            strengthToBaseOffset.from[0] = windManager.strengthRange.x;
            strengthToBaseOffset.from[1] = windManager.strengthRange.y;
        }
    }

    public void ApplyWind(Vector3 direction, float strength)
    {
        var offsetDistance = strengthToOffset.Map(strength);
        // Mathf.Sign returns 1 for zero, so a wind with x equal to 0 leans the base offset the
        // same way as wind blowing right.
        var baseOffset = strengthToBaseOffset.Map(strength) * Mathf.Sign(direction.x);
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetFloat(ShaderProperyIDs._OffsetDistance, offsetDistance);
            materials[i].SetFloat(ShaderProperyIDs._BaseOffset, baseOffset);
        }
    }
}
