/*
 * Restores normal time scale, then loads the scene at build index 0.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class QuitHandler : MonoBehaviour {

    public void OnButtonClick()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }
}
