/*
 * Fills a stats screen from saved PlayerPrefs values. Level and progress both use the doubling
 * thresholds 0, 20, 40, 80, so the two helpers must agree on that sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatsHandler : MonoBehaviour {

    public Text nicknameLabel;
    public Text levelLabel;
    public Slider pointsToNextLevelSlider;
    public Text pointsToNextLevelLabel;
    public Text totalPointsLabel;
    public Text highscoreLabel;
    public Text gamesPlayedLabel;
    public Text averageScoreLabel;

    // Use this for initialization
    void Start()
    {
        int totalPoints = PlayerPrefs.GetInt("totalPoints", 0);
        int level = GetLevelForPoints(totalPoints);
        int pointsToNextLevel = GetPointsForLevel(level+1) - totalPoints;

        // Happens at exactly 20 points. There GetLevelForPoints returns 1 and the level-2 gap is
        // 0, so the gap to the level-3 threshold (40 - 20 = 20) is shown instead.
        if (pointsToNextLevel == 0)
        {
            pointsToNextLevel = GetPointsForLevel(level + 2) - totalPoints;
        }

        int gamesPlayed = PlayerPrefs.GetInt("gamesPlayed", 0);

        nicknameLabel.text = PlayerPrefs.GetString("nickname");
        levelLabel.text = level.ToString();
        pointsToNextLevelSlider.maxValue = GetPointsForLevel(level + 1) - GetPointsForLevel(level);
        // The slider fills with points earned inside the current level. For example, 50 points
        // gives level 3, max 80 - 40 = 40, 30 left and value 10.
        pointsToNextLevelSlider.value = pointsToNextLevelSlider.maxValue - pointsToNextLevel;
        pointsToNextLevelLabel.text = pointsToNextLevel.ToString();
        totalPointsLabel.text = totalPoints.ToString();
        highscoreLabel.text = PlayerPrefs.GetInt("highscore", 0).ToString();
        gamesPlayedLabel.text = gamesPlayed.ToString();
        // Integer division truncates the average, and zero games shows 0 instead of dividing.
        averageScoreLabel.text = ((gamesPlayed != 0) ? (totalPoints / gamesPlayed) : 0).ToString();
    }
    
    /// <summary>
    /// Point threshold to reach a level: level 1 needs 0, level 2 needs 20, and each later level
    /// doubles it, so level 3 needs 40 and level 4 needs 80.
    /// </summary>
    private int GetPointsForLevel(int level)
    {
        int[] levelPoints = new int[level];

        if(level <= 1)
        {
            return 0;
        }

        levelPoints[0] = 0;
        levelPoints[1] = 20;

        for (int i = 2; i < level; i++)
        {
            levelPoints[i] = levelPoints[i - 1] * 2;
        }

        return levelPoints[level-1];
    }

    /// <summary>
    /// Builds thresholds until one exceeds points and returns its index. An exact match returns
    /// index + 1. For example, 50 points stops at 80 and returns 3, while 40 points matches 40 and
    /// also returns 3.
    /// </summary>
    private int GetLevelForPoints(int points)
    {
        List<int> levelPoints = new List<int>();

        if (20 >= points)
        {
            return 1;
        }

        levelPoints.Add(0);
        levelPoints.Add(20);

        int i = 2;

        while (true) {
            levelPoints.Add(levelPoints[i - 1] * 2);

            if (levelPoints[i] > points)
            {
                return i;
            } else if(levelPoints[i] == points)
            {
                return i+1; //+1 because it just turned the next level
            }

            i++;
        }

    }
}
