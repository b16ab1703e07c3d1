/*
 * Destroys its own object when startGame is received; nothing else happens.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour {
    
    void Start() {
    }

    void Update() {

    }

    void startGame() {
        Destroy(gameObject);
    }
}
