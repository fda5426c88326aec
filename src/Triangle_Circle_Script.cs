/*
 * In Start, adds every child to triangles; each frame it spins this object by rotateSpeed and the
 * first four list entries by alternating +2 and -4 degrees, so the list must hold at least four
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class Triangle_Circle_Script : MonoBehaviour {

    public List<Transform> triangles;
    private int childCount;
    public float rotateSpeed = 2f;

    // Use this for initialization
    void Start() {
        childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            triangles.Add(transform.GetChild(i));
        }
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(new Vector3(0, 0, rotateSpeed));
        triangles[0].Rotate(new Vector3(0, 0, 2));
        triangles[1].Rotate(new Vector3(0, 0, -4));
        triangles[2].Rotate(new Vector3(0, 0, 2));
        triangles[3].Rotate(new Vector3(0, 0, -4));
    }
}
