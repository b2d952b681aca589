/*
 * Loads the scene at build index 1 and restores normal time scale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartHandler : MonoBehaviour {

    public void OnButtonClicked()
    {
        SceneManager.LoadScene(1);
        Time.timeScale = 1f;
    }
}
