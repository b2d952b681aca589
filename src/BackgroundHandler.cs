/*
 * Slowly darkens the background image on each physics step, and once blue falls below 0.3 it
 * switches the cloud spawner to asteroids and stops darkening. It also forwards a held Cancel
 * button to the pause handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundHandler : MonoBehaviour
{
    private Color currentColor;

    private const float increment = -0.0001f;
    private bool changeColor = true;

    public Color startingColor;

    public GameObject gameOverLabel;
    public Text pointsText;

    public PauseHandler pauseHandler;

    private void Start()
    {
        // Time scale is global and kept across scene loads, and other scripts set it to 0, so it
        // is restored here.
        Time.timeScale = 1;
        GetComponent<Image>().color = startingColor;
    }

    void FixedUpdate()
    {
        if (Input.GetButton("Cancel"))
        {
            pauseHandler.OnButtonClick();
        }

        ChangeColor();
    }

    void ChangeColor()
    {
        currentColor = GetComponent<Image>().color;

        if (changeColor)
        {
            currentColor.r += increment;
            currentColor.g += increment;
            currentColor.b += increment;

            GetComponent<Image>().color = currentColor;
        }

        // Each step subtracts 0.0001 from every channel; from a blue of 1.0 it takes about 7000
        // steps to cross 0.3, and the flag makes the switch happen once.
        if (currentColor.b < 0.3 && changeColor)
        {
            GameObject.Find("Colud Spawn Point").GetComponent<CloudSpawning>().spawn = CloudSpawning.Spawn.Asteroids;
            changeColor = false;
        }
    }
}
