/*
 * Sub-page of help that returns to scene 3, the scene MenuHandler.ShowInfo opens, on Cancel or
 * Back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HelpPageHandler : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            Back();
        }
    }

    public void Back()
    {
        SceneManager.LoadScene(3);
    }
}
