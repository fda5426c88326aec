using UnityEngine;

public class Camera_Movement : MonoBehaviour {

	public Transform player;
	bool startMove;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (player == null)
			return;

		// Latches once the camera is right of the player; startMove is never reset, so following
		// continues even if the player later moves ahead.
		if (transform.position.x > player.position.x) {
			startMove = true;
		}

		if (startMove) {
			// Focus on the player
			Vector3 newCamPosition = new Vector3 (player.position.x, player.position.y, transform.position.z);
			// With factor 100*deltaTime, any frame of 10 ms or longer gives t >= 1, and Lerp
			// clamps, so the camera snaps straight to the player.
			transform.position = Vector3.Lerp(transform.position, newCamPosition, 100 * Time.deltaTime);
		}
	}
}
