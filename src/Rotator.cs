/*
 * Spins this object about z by speed degrees every frame.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

    public float speed = 1f;

	void Start ()
    {
	}

    void Update()
    {
        transform.Rotate(0, 0, speed);
    }
}
