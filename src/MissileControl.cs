using UnityEngine;

/// <summary>
/// A missile fired by the plane; flies straight up and takes one health from a bug it hits.
/// </summary>
public class MissileControl : MonoBehaviour
{
    public Rigidbody2D rb;
    public float moveSpeed = 8f;

    void FixedUpdate()
    {
        rb.velocity = new Vector2(0, moveSpeed);

        // Past the top of the screen it can hit nothing more.
        if (transform.position.y > 6f)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var bug = other.GetComponent<BugControl>();
        if (bug != null)
        {
            // One step at a time, since BugControl counts only an exact zero as a kill.
            bug.health--;
            AudioManager.instance.PlayExplosion();
            Destroy(gameObject);
        }
    }
}
