/*
 * Drives one falling enemy: it moves down at a fixed speed, shows remaining health as a scaled
 * bar, awards points by tag when health reaches zero, and costs the plane one hitpoint when it
 * falls past the bottom.
 */
using UnityEngine;

public class BugControl : MonoBehaviour
{
    public Rigidbody2D rb;
    private int initialHealth = 2;
    public int health = 2;
    public float moveSpeed = 2f;

    public GameObject healthBarTemplate;
    private GameObject healthBar;

    private void Start()
    {
        // Takes the inspector health as the full value so the bar ratio is right for prefabs with
        // different health.
        initialHealth = health;
        // The template's scale is reset before cloning so every new bar starts at full width.
        healthBarTemplate.transform.localScale = new Vector2(1, 1);
        healthBar = Instantiate(healthBarTemplate, gameObject.transform);
    }

    private void Update()
    {
        // Bar width is the health fraction, e.g. 1 of 2 gives 0.5; the float cast avoids integer
        // division.
        healthBar.transform.localScale = new Vector2((float)health / initialHealth, 1);
        if (health == 0)
        {
            // Destroy takes effect at the end of the frame, so the scoring below still runs.
            Destroy(gameObject);

            // Reward per tag: Bug1 1, Bug2 2, Bug3 3, Bug4 5, Bug5 8, Bug6 2; other tags give
            // nothing.
            switch(tag)
            {
                case "Bug1":
                    GameObject.Find("Plane").GetComponent<PointsHandler>().points += 1;
                    break;
                case "Bug2":
                    GameObject.Find("Plane").GetComponent<PointsHandler>().points += 2;
                    break;
                case "Bug3":
                    GameObject.Find("Plane").GetComponent<PointsHandler>().points += 3;
                    break;
                case "Bug4":
                    GameObject.Find("Plane").GetComponent<PointsHandler>().points += 5;
                    break;
                case "Bug5":
                    GameObject.Find("Plane").GetComponent<PointsHandler>().points += 8;
                    break;
                case "Bug6":
                    GameObject.Find("Plane").GetComponent<PointsHandler>().points += 2;
                    break;
            }
        }
    }

    void FixedUpdate()
    {
        // Velocity is reapplied every step so the bug keeps a constant downward speed.
        rb.velocity = new Vector2(0, -moveSpeed);

        // Passing y = -6 counts as a miss; the bug is deactivated at once and destroyed so the
        // hitpoint is taken only once, even when several physics steps run in one frame.
        if (transform.position.y < -6f)
        {
            AudioManager.instance.PlayHitted();

            GameObject.Find("Plane").GetComponent<PlaneController>().currentHealth--;
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
