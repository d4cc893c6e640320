/*
 * Keeps the sound pool matched to the material of the spline being followed, using the default
 * pool when there is no spline or it has no SplineMaterial.
 */
using UnityEngine;

[RequireComponent(typeof(SoundPoolMulti))]
public class PickPoolFromMaterial : MonoBehaviour 
{
	public MoveOnSpline moveOnSpline;

	SoundPoolMulti soundPool;
	void Awake()
	{
		soundPool = GetComponent<SoundPoolMulti>();
	}
	void Start()
	{
		if(moveOnSpline != null)
		{
			moveOnSpline.switched.AddListener(OnSwitched);
			// Runs once now so the starting spline picks a pool before any switch happens.
			OnSwitched();
		}
	}
	void OnSwitched()
	{
		SplineMaterial material = moveOnSpline.Spline == null ? null : moveOnSpline.Spline.GetComponent<SplineMaterial>();
		if(material == null)
		{
			soundPool.SetDefaultPool();
		}
		else
		{
			soundPool.SetPool(material.material);
		}
	}
}
