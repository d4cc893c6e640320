/*
 * Fills a small wrap-mode RenderTexture with noise each frame by blitting a shader into it, and
 * binds the texture to the renderer's material as _OffsetMap. Start sets up the texture, the
 * binding and the material in that order, returning early on a missing renderer or material.
 * Update draws only once a material was made, and OnDestroy frees both.
 */
using UnityEngine;

public class NoiseTexGenRepeating : MonoBehaviour
{
	
	private RenderTexture noiseTexture;
	private Material mat;
	private static Shader noiseShader;
	
	[SerializeField]
	private Shader OverrideShader;
	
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
		noiseTexture.autoGenerateMips = false;
		
		var renderer = gameObject.GetComponent<Renderer>();
		if (renderer != null) {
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
			// The shared default is looked up even when this instance has an override.
			noiseShader = Shader.Find("Custom/NoiseTexGenRepeating");
		}
		
		// An override is this instance's own; the static cache keeps the found shader for the others.
		var shader = OverrideShader != null ? OverrideShader : noiseShader;
		
		if (shader != null) {
			mat = new Material(shader);
		} else {
			Debug.Log("NoiseTexGen: Couldn't find shader NoiseTexGen");
		}
	}
	
	private void Update () {
		if (mat == null)
			return;
		
		// The old pixels need not be kept, since the blit overwrites the whole texture.
		noiseTexture.DiscardContents();
		Graphics.Blit(null, noiseTexture, mat, 0);
	}
	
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
