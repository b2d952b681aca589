/*
 * Spawns decorative clouds, and later asteroids, at a random x every two to four seconds. The mode
 * is a public field that the background handler flips to asteroids once it has darkened enough.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudSpawning : MonoBehaviour
{
    public GameObject cloud;
    public Sprite[] cloudSprites;
    public Sprite[] asteroidSprites;

    /// <summary>
    /// Start sets this to Clouds, so any inspector value would be overwritten.
    /// </summary>
    [HideInInspector]
    public Spawn spawn;

    void Start()
    {
        spawn = Spawn.Clouds;
        StartCoroutine("SpawnCloud");
    }

    IEnumerator SpawnCloud()
    {
        while (spawn != Spawn.None)
        {
            if (spawn.Equals(Spawn.Clouds))
            {

                // The shared template is edited before each Instantiate, so every clone copies the
                // random sprite, scale and alpha picked here.
                cloud.GetComponent<SpriteRenderer>().sprite = cloudSprites[Random.Range(0, cloudSprites.Length)];
                cloud.transform.localScale = new Vector3(Random.Range(0.5f, 1f), Random.Range(0.5f, 1f));
                cloud.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, Random.Range(0.7f, 1f));

                var position = new Vector3(Random.Range(-2.5f, 2.5f), transform.position.y);
                Instantiate(cloud, position, Quaternion.identity);
            }
            else if (spawn == Spawn.Asteroids)
            {
                cloud.GetComponent<SpriteRenderer>().sprite = asteroidSprites[Random.Range(0, asteroidSprites.Length)];
                cloud.transform.localScale = new Vector3(Random.Range(0.5f, 1f), Random.Range(0.5f, 1f));

                var position = new Vector3(Random.Range(-2.5f, 2.5f), transform.position.y);
                Instantiate(cloud, position, Quaternion.identity);
            }

            // WaitForSeconds follows scaled time, so spawning halts while timeScale is 0.
            yield return new WaitForSeconds(Random.Range(2f, 4f));
        }
    }

    public enum Spawn
    {
        Clouds,
        Asteroids,
        None
    }
}
