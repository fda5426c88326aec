using UnityEngine;

public class HalfCircleRotate : MonoBehaviour {
    public Transform miniCircle;
    public Transform bigCircle;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // The rings turn opposite ways at one degree per frame, so their rate follows the frame
        // rate.
        bigCircle.Rotate(new Vector3(0, 0, 1));
        miniCircle.Rotate(new Vector3(0, 0, -1));
    }
}
