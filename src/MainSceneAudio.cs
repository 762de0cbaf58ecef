/*
 * Keeps its object alive across scene loads until scene index 2 loads.
 */
using UnityEngine;

public class MainSceneAudio : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
    void OnLevelWasLoaded(int index) {
        if (index == 2) {
            DestroyImmediate(gameObject);
        }
    }
}
