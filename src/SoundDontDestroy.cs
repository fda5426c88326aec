/*
 * Creates one "Sounds" child from the prefab, unless an object with that name already exists.
 */
using UnityEngine;

public class SoundDontDestroy : MonoBehaviour
{
    public GameObject soundsGameObject;

    void Awake()
    {
        if (GameObject.Find("Sounds") == null)
        {
            GameObject sound = Instantiate(soundsGameObject, Vector3.zero, Quaternion.identity);
            sound.transform.parent = transform;
            sound.name = "Sounds";
        }
    }
}
