/*
 * Keeps the first instance across scene loads and destroys any later duplicates in Start.
 */
using UnityEngine;

public class SoundScript : MonoBehaviour {

    public static SoundScript instance = null;

    void Start()
    {
        if (instance != null) Destroy(gameObject);
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
