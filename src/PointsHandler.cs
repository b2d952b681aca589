/*
 * Shows the current score every frame and, the first time it passes the saved high score, shows a
 * notice for two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsHandler : MonoBehaviour {

    public int points = 0;
    public Text pointsLabel;
    public GameObject newHighscoreNotice;
    private bool isNew = true;

    // Use this for initialization
    void Start () {
        isNew = true;
    }
	
	// Update is called once per frame
	void Update () {
        pointsLabel.text = points.ToString();

        if(points > PlayerPrefs.GetInt("highscore", 0) && isNew)
        {
            newHighscoreNotice.SetActive(true);
            // Invoke finds StopShowing by its name string, so renaming that method stops the
            // notice from hiding.
            Invoke("StopShowing", 2);
            isNew = false;
        }
	}

    void StopShowing()
    {
        newHighscoreNotice.SetActive(false);
    }
}
