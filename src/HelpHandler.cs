/*
 * Help menu that sizes its divider lines to the screen, returns to scene 0 on Cancel or Back, and
 * maps button indices to other scenes or external links.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HelpHandler : MonoBehaviour
{
    public RectTransform[] dividers;

    private void Start()
    {
        foreach (var divider in dividers)
        {
            // Each divider spans the screen width less 200 pixels and is 4 pixels thick.
            divider.sizeDelta = new Vector2(Screen.width - 200, 4);
        }
    }

    private void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            Back();
        }
    }

    public void Back()
    {
        SceneManager.LoadScene(0);
    }

    public void OnButtonClick(int index)
    {
        // Indices 0, 1 and 3 load scenes 4, 5 and 6; 2 and 4 open an external mail or web link;
        // other values do nothing.
        switch (index)
        {
            case 0:
                SceneManager.LoadScene(4);
                break;
            case 1:
                SceneManager.LoadScene(5);
                break;
            case 2:
                Application.OpenURL("mailto:contact@developer.example");
                break;
            case 3:
                SceneManager.LoadScene(6);
                break;
            case 4:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.papelane");
                break;
        }    
    }
}
