/*
 * Regenerates a small repeating RenderTexture every frame by blitting a noise shader into it, and
 * binds that texture to the renderer's material as _OffsetMap. Start builds the texture, binds it
 * and then creates the material; Update draws only once that material exists, so a failed setup
 * step leaves the component idle.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class NoiseTexGen : MonoBehaviour
{
	
	private RenderTexture noiseTexture;
	private Material mat;
	/// <summary>
	/// Shared by every instance; Shader.Find runs again only while it is still null.
	/// </summary>
	private static Shader noiseShader;
	
	[SerializeField]
	private int NoiseWidth = 4;
	
	[SerializeField]
	private int NoiseHeight = 128;

	private void Start () {
		noiseTexture = new RenderTexture(NoiseWidth, NoiseHeight, 0);
		if (noiseTexture == null) {
			Debug.Log("NoiseTexGen: couldn't create texture");
			return;
		}
		noiseTexture.autoGenerateMips = false;
		noiseTexture.wrapMode = TextureWrapMode.Repeat;

		var renderer = gameObject.GetComponent<Renderer>();
		if (renderer != null) {
			// Reading material gives this renderer its own material instance, so the texture
			// binding affects only this object.
			var material = renderer.material;
			if (material != null) {
				material.SetTexture("_OffsetMap", noiseTexture);
			} else {
				Debug.Log("NoiseTexGen: Couldn't find material of renderer " + renderer);
				return;
			}
		} else {
			Debug.Log("NoiseTexGen: Couldn't find renderer of object " + gameObject);
			return;
		}

		if (noiseShader == null) {
			noiseShader = Shader.Find("Custom/NoiseTexGen");
		}
		
		if (noiseShader != null) {
			mat = new Material(noiseShader);
		} else {
			Debug.Log("NoiseTexGen: Couldn't find shader NoiseTexGen");
		}
	}
	
	private void Update () {
		if (mat == null)
			return;
		
		noiseTexture.DiscardContents();
		Graphics.Blit(null, noiseTexture, mat, 0);
	}
	
	/// <summary>
	/// The RenderTexture and the material are created in Start and are not owned by any asset, so
	/// they have to be released and destroyed here.
	/// </summary>
	private void OnDestroy()
	{
		if (mat != null)
			Destroy(mat);
		if (noiseTexture != null) {
			noiseTexture.Release();
			DestroyImmediate(noiseTexture);
			noiseTexture = null;
		}
	}
}
