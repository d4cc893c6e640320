/*
 * Each frame, rotates the object about z so that initialDirection points at the target. It takes
 * the unsigned angle between the two and picks the sign from the target's height. Only right and
 * left initial directions get a sign; any other direction always turns positively.
 */
using UnityEngine;

public class PointAt : MonoBehaviour 
{
	[Tooltip("works best if target is on the same z-position!")]
	public Transform		target;
	public Vector3			initialDirection = Vector3.right;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 toDirection = target.position-transform.position;
		float angle = Vector3.Angle(toDirection, initialDirection);

		if(initialDirection == Vector3.right)
		{
			if(target.position.y < transform.position.y)
			{
				// A target below means a clockwise turn, so the angle becomes negative.
				angle *= -1;
			}
		}
		else if(initialDirection == Vector3.left)
		{
			if(target.position.y > transform.position.y)
			{
				angle *= -1;
			}
		}

		Quaternion angleRotation = Quaternion.Euler(0,0,angle);
		// Sets an absolute rotation and replaces any x or y rotation; a target at 45° up-right
		// with initialDirection right gives a 45° z rotation.
		transform.rotation = angleRotation;
	}
}
