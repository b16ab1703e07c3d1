using UnityEngine;

public class LevelUpdater : MonoBehaviour {
    private Level level;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start() {
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update () {
        if (null == level) {
            level = GameObject.FindGameObjectWithTag("Level").GetComponent<Level>();
        }

        level.UpdateChunks(transform.position.x);
    }
}
