/*
 * Scales the object uniformly back and forth between start and target, and resets it to start when
 * disabled.
 */
using UnityEngine;

public class PingPongScaler : MonoBehaviour {

	public float start = 0f;
	public float target = 1f;
	public float speed = 1f;

	void Start () 
	{
		transform.localScale = new Vector3(start, start, start);
	}
	
	// Update is called once per frame
	void Update () 
	{
			// With start 0, target 1 and speed 1, time 1.5 gives 0.5 on the way down.
			float value = start + Mathf.PingPong(Time.time*speed, target-start);
			transform.localScale = new Vector3(value, value, value);
	}
	void OnDisable()
	{
		transform.localScale = new Vector3(start, start, start);
	}
}
