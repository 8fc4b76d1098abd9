/*
 * Keeps the attached GameObject alive across scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
    public void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
