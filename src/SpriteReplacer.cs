using UnityEngine;

/// <summary>
/// Required beside ApplyWindToShader on wind-shaded sprites; nothing calls into it.
/// </summary>
public class SpriteReplacer : MonoBehaviour {
}
