/*
 * Shows the level-completed or crash panel when asked; both panels must be assigned before either
 * call.
 */
using UnityEngine;

public class Game_Controller : MonoBehaviour
{
    public GameObject levelCompletedPanel;
    public GameObject crashPanel;

    public void LevelCompleted()
    {
        levelCompletedPanel.SetActive(true);
    }

    public void CrashPlayer()
    {
        crashPanel.SetActive(true);
    }
}
