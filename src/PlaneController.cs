/*
 * Controls the player's plane: loads its stats for the chosen plane, steers from device tilt
 * within x -2.5 to 2.5, fires missiles with a cooldown, and ends the game when health reaches
 * zero. Update reads input and checks health, while FixedUpdate applies the movement. Bugs lower
 * currentHealth directly and PauseHandler toggles isPaused, which the firing check reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlaneController : MonoBehaviour
{
    /// <summary>
    /// Static so PauseHandler can set it without a reference.
    /// </summary>
    public static bool isPaused = false;

    private float horizontalMove = 0;

    public SpriteRenderer planeImage;

    private float currentMoveSpeed;
    public float initialMoveSpeed = 5f;

    private float currentShootCoolDown;
    public float initialShootCoolDown = 0.75f;

    private bool canShoot = true;

    public Rigidbody2D rb;
    public ParticleSystem ps;
    public Transform shootingPoint;
    public GameObject missile;

    public Slider healthBar;
    public int initialHealth = 4;
    public int currentHealth = 4;

    public GameObject instruction;
    public GameObject gameOverLabel;
    public Text pointsText;

    private bool isOver = false;

    void Start()
    {
        // Reset because the static value persists from the previous run's pause or game over.
        isPaused = false;

        planeImage.sprite = PlaneLister.GetSpriteForName(PlayerPrefs.GetString("currentPlane", "normal"));
        initialMoveSpeed = PlaneLister.GetSpeedForName(PlayerPrefs.GetString("currentPlane", "normal"));
        initialShootCoolDown = PlaneLister.GetCooldownForName(PlayerPrefs.GetString("currentPlane", "normal"));
        initialHealth = PlaneLister.GetHitpointsForName(PlayerPrefs.GetString("currentPlane", "normal"));

        currentHealth = initialHealth;
        healthBar.maxValue = initialHealth;
        healthBar.value = currentHealth;

        // First game only: the instruction shows from one to three seconds after start.
        if (PlayerPrefs.GetInt("firstGame", 1) == 1)
        {
            PlayerPrefs.SetInt("firstGame", 0);
            Invoke("ShowInstruction", 1);
            Invoke("HideInstruction", 3);
        }

        isOver = false;
    }

    private void ShowInstruction()
    {
        instruction.SetActive(true);
    }

    private void HideInstruction()
    {
        instruction.SetActive(false);
    }

    void Update()
    {
        // Any Bug4 on screen slows the plane to 3/5 speed and multiplies the cooldown by 1.5, e.g.
        // 5 to 3 and 0.75 to 1.125 seconds.
        if (GameObject.FindGameObjectsWithTag("Bug4").Length > 0)
        {
            currentMoveSpeed = initialMoveSpeed * 3f/5f;
            currentShootCoolDown = initialShootCoolDown * 1.5f;
        }
        else
        {
            currentMoveSpeed = initialMoveSpeed;
            currentShootCoolDown = initialShootCoolDown;
        }

        float horizontalInput = 0;

        horizontalInput = Input.GetAxisRaw("Horizontal");

        //accelerometer
        horizontalInput = Input.acceleration.x * 1.5f;

        // Beyond the right edge only leftward input moves the plane, beyond the left edge only
        // rightward input does; otherwise it stops.
        if (transform.position.x < 2.5 || horizontalInput < 0)
        {
            if (transform.position.x > -2.5 || horizontalInput > 0)
            {
                horizontalMove = horizontalInput * currentMoveSpeed;
            }
            else
            {
                horizontalMove = 0;
            }
        }
        else
        {
            horizontalMove = 0;
        }

        // canShoot is cleared before the cooldown starts, so holding Fire gives one missile per
        // cooldown.
        if (Input.GetButton("Fire") && canShoot && !isPaused)
        {
            canShoot = false;
            StartCoroutine("CoolDown");
            Instantiate(missile, shootingPoint.position, Quaternion.identity);
            AudioManager.instance.PlayShoot();
        }

        healthBar.value = currentHealth;
        // isOver makes GameOver run once, since health stays 0 in later frames.
        if (currentHealth == 0 && !isOver)
        {
            GameOver();
            isOver = true;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // On returning to the app, firing is re-enabled at once rather than waiting on a
            // cooldown.
            canShoot = true;
        }
    }

    void FixedUpdate()
    {
        // The plane banks by as many degrees as its horizontal speed, opposite in sign.
        transform.rotation = Quaternion.Euler(0, 0, -horizontalMove);
        rb.velocity = new Vector2(horizontalMove, 0);
    }

    IEnumerator CoolDown()
    {
        // Uses scaled time, so the cooldown freezes while paused.
        yield return new WaitForSeconds(currentShootCoolDown);
        canShoot = true;
    }

    public void GameOver()
    {
        isPaused = true;
        gameOverLabel.SetActive(true);

        // Points are shown and banked to coins, total points, games played and highscore, as
        // PauseHandler does on quit.
        var points = GetComponent<PointsHandler>().points;
        pointsText.text = points.ToString();
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 0) + points);

        // Freezes physics and scaled timers; BackgroundHandler sets it back to 1 when the game
        // scene starts again.
        Time.timeScale = 0;

        PlayerPrefs.SetInt("totalPoints", PlayerPrefs.GetInt("totalPoints", 0) + points);
        PlayerPrefs.SetInt("gamesPlayed", PlayerPrefs.GetInt("gamesPlayed", 0) + 1);
        if (points > PlayerPrefs.GetInt("highscore", 0)) 
        {
            PlayerPrefs.SetInt("highscore", points);
        }

        AudioManager.instance.PlayGameOver();
    }
}
