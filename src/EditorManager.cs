using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A Class for management of testing objects in the editor
/// </summary>
public class EditorManager : MonoBehaviour
{
    /// <summary>
    /// The multiplier for the time scale in slowmo
    /// </summary>
    [SerializeField]
    private float slowMotionScale = .1f;

    // Update is called once per frame
    void Update()
    {
        // Testing slowmo button
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            // Slows the whole game, including physics and scaled-time coroutines; realtime waits
            // are unaffected.
            Time.timeScale = slowMotionScale;
        }

        if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            Time.timeScale = 1;
        }
    }
}
