/*
 * Shows the frame rate in the Text on this object, refreshed about updateRate times a second by
 * putting it, with two decimals, into the text's initial format string.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour {

	public float updateRate = 4f;
	public bool direct;

	private int frameCount = 0;
	private float dt = 0f;
	private float fps = 0.0f;
	private UnityEngine.UI.Text text;
	private string initialString;

	void Start() {
		text = GetComponent<UnityEngine.UI.Text>();
		initialString = text.text;
	}
  
	void Update() {
    	frameCount++;
    	dt += Time.deltaTime;
		if (dt > 1.0f/updateRate) {
    		if (direct) {
    			// direct reports only the last frame's rate; otherwise frames are averaged over
    			// the elapsed interval.
    			fps = 1 / Time.deltaTime;
    		} else {
				fps = frameCount / dt ;
			}
			frameCount = 0;
			dt -= 1.0f/updateRate;
			if (text != null) {
				text.text = string.Format(initialString, fps.ToString("N2"));
			}
    	}
	}
}
