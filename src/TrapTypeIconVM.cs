/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it holds no state and does nothing
 * each frame.
 */
using UnityEngine;

public class TrapTypeIconVM : MonoBehaviour {
    void Start() {
        
    }
    
    void Update() {
        
    }
}
