/*
 * Pauses and resumes gameplay by toggling a panel, Time.timeScale and PlaneController's static
 * flag. Quitting banks the run's points the same way game over does, then returns to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseHandler : MonoBehaviour
{
    public GameObject pausePanel;

    public void OnButtonClick()
    {
        // Input is still read while timeScale is 0, so the flag is what blocks firing.
        PlaneController.isPaused = true;
        pausePanel.SetActive(true);
        Time.timeScale = 0;
    }

    public void OnResumeButtonClick()
    {
        pausePanel.SetActive(false);
        Time.timeScale = 1;
        PlaneController.isPaused = false;
    }

    public void OnQuitButtonClick()
    {
        var points = GameObject.Find("Plane").GetComponent<PointsHandler>().points;
        // Points add to coins and total points, count one game played, and may set a new
        // highscore.
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 0) + points);
        PlayerPrefs.SetInt("totalPoints", PlayerPrefs.GetInt("totalPoints", 0) + points);
        PlayerPrefs.SetInt("gamesPlayed", PlayerPrefs.GetInt("gamesPlayed", 0) + 1);
        if (points > PlayerPrefs.GetInt("highscore", 0))
        {
            PlayerPrefs.SetInt("highscore", points);
        }

        // Time scale is global and survives the scene load, so it is reset before leaving.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
}
