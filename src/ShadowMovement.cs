/*
 * Makes a shadow follow a target object: its parent tracks the target's x, it copies the target's
 * z rotation, and its local height and y scale respond to how far the target has moved vertically
 * from its starting height. Independently, it swings the material's _Wave value up and down over
 * time around its starting value.
 */
using UnityEngine;

public class ShadowMovement : MonoBehaviour {
	public GameObject target;

	[Tooltip("automatically taken from Boats Configureable Joint if there is any. Otherwise this value is used.")]
	public float targetYDifference;

	private float targetStartY;

	public float scaleChange = 1f;
	public float positionChange = 1f;
	public float waveRange = 10f;
	public float timeScale = 1f;

	[Tooltip("move along local z-axis to counter z-sorting issue when moving to edge of model. ask sam before changingu!")]
	public MapFloat targetXToLocalZ = new MapFloat(0f, 0f, 0f, 0f);

	private float startWaves;

	private Renderer rend;
	private Transform parent;

	private Vector3 offset;
	private Vector3 localEuler = Vector3.zero;
	private Vector3 localScale = Vector3.zero;
	private Vector3 localPosition = Vector3.zero;

	// Use this for initialization
	void Start() {
		// Reading renderer.material gives this renderer its own material instance, so later
		// SetFloat calls affect only this shadow.
		startWaves = GetComponent<Renderer>().material.GetFloat("_Wave");

		rend = GetComponent<Renderer>();

		parent = transform.parent;
		targetStartY = target.transform.localPosition.y;
		var configurableJoint = target.GetComponent<ConfigurableJoint>();
		if(configurableJoint != null) {
			// A ConfigurableJoint's linear limit replaces the inspector value, fixing the vertical
			// range used for scaling.
			targetYDifference = configurableJoint.linearLimit.limit;
		}
		//bit of a hack to avoid changes from hierarchy scaling and rotation
		offset = parent.position - target.transform.position;

	}

	// Update is called once per frame
	void Update () {
		if (target != null) {
			if(parent) {
				parent.PositionX(target.transform.position.x + offset.x);
			}

			localEuler.x = transform.localEulerAngles.x;
			localEuler.y = transform.localEulerAngles.y;
			localEuler.z = target.transform.localEulerAngles.z;
			transform.localEulerAngles = localEuler;

			if(scaleChange != 0f) {
				localScale.x = transform.localScale.x;
				localScale.y = MapFloat.Map(target.transform.localPosition.y, targetStartY - targetYDifference, targetStartY + targetYDifference, 1 - scaleChange, 1 + scaleChange, true);
				localScale.z = transform.localScale.z;
				transform.localScale = localScale;
			}

			localPosition.x = transform.localPosition.x;
			localPosition.y = (target.transform.localPosition.y - targetStartY) * positionChange;
			localPosition.z = targetXToLocalZ.Map(target.transform.position.x);
			transform.localPosition = localPosition;
		}
		// The PingPong length is (s + r) - (s - r) = 2r. With startWaves 0 and waveRange 10,
		// PingPong runs 0 to 20 and back, so wavesVal moves between -10 and 10.
		float wavesVal = startWaves + Mathf.PingPong(Time.time * timeScale, (startWaves + waveRange) - (startWaves - waveRange)) - waveRange;

		rend.material.SetFloat(ShaderProperyIDs._Wave, wavesVal);
	}



}
