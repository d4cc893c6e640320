using UnityEngine;

public class ShadowMovementWaves : MonoBehaviour {
    [SerializeField]
    private Transform target;
    private Renderer rend;
    private Transform parent;
    private Vector3 offset;

    private Vector3 parentPosition;
    private Wave wave;
    private float startPosX;
    private float startPosY;

    [SerializeField]
    private float WaveOffsetAmount = 2f;
    [SerializeField]
    private float WaveFadeDistance = 5f;

    private Vector3 localPosition = Vector3.zero;

    // Use this for initialization
    void Start() {
        wave = gameObject.GetComponent<Wave>();

        parent = transform.parent;
        // The start y and z are kept here; Update only rewrites x.
        parentPosition = parent.position;
        startPosX = parentPosition.x;
        startPosY = target.position.y;

        //bit of a hack to solve z-sorting. see similar in other ShadowMovement
        offset = parent.position - target.position;
    }

    void Update() {
        parentPosition.x = target.position.x + offset.x;
        //make sure the shadow doesn't go beyond the screenBound (which goes to -9f for some reason)
        parentPosition.x = Mathf.Min(parentPosition.x, 8f);
        parent.position = parentPosition;

        // Horizontal travel from the start scales the pattern shift; moving 1.5 with amount 2
        // shifts it by 3.
        wave.SetWaveOffset((parentPosition.x - startPosX) * WaveOffsetAmount);
        // Rising 0.1 or less above the start gives full strength 1, rising WaveFadeDistance or
        // more gives 0; with 5, a rise of 2.55 gives 0.5.
        wave.SetWaveFade(Mathf.InverseLerp(WaveFadeDistance, 0.1f, target.position.y - startPosY));
    }

}
