/*
 * Spawns enemies from the spawner's height forever after a five-second delay, using a running
 * spawn count both to unlock stronger bug types and to shorten the gap between spawns. The sixth
 * type is handled separately, as a row of five announced by a warning sign.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BugSpawning : MonoBehaviour
{
    /// <summary>
    /// Indexed by difficulty; PickBug uses indices 0 to 5.
    /// </summary>
    public GameObject[] bugs;
    public GameObject attentionSign;

    /// <summary>
    /// Number of spawn decisions so far, serialized so it shows in the inspector.
    /// </summary>
    [SerializeField]
    private int spawnCount = 0;

    void Start()
    {
        Invoke("StartSpawning", 5);    
    }

    void StartSpawning()
    {
        StartCoroutine("SpawnBugs");
    }

    IEnumerator SpawnBugs()
    {
        while(true)
        {
            var bugToSpawn = PickBug();
            var position = new Vector3(Random.Range(-2.5f, 2.5f), transform.position.y);
            // The gap shrinks with the count; after 100 spawns with factor 0.015 it is 4 - 1.5 =
            // 2.5 seconds, and the clamp below keeps it at least 1 second.
            var wait = 4 - spawnCount * Random.Range(0.012f, 0.015f);

            if (bugToSpawn.tag != "Bug6")
            {
                Instantiate(bugToSpawn, position, Quaternion.identity);
            }
            else 
            {
                // A coroutine spawns the row so the warning can show first, and one extra second
                // covers that delay.
                StartCoroutine("InstanciateDeathAngel", bugToSpawn);
                wait += 1;
            }

            if (wait < 1)
            {
                wait = 1;
            }

            spawnCount++;
            yield return new WaitForSeconds(wait);
        }
    }

    IEnumerator InstanciateDeathAngel(GameObject bugToSpawn)
    {
        // The sign sits one unit below the spawner for one second before the row arrives and is
        // removed half a second after.
        var att = Instantiate(attentionSign, new Vector2(0f, transform.position.y - 1f), Quaternion.identity);
        yield return new WaitForSeconds(1);

        // Five copies at one-unit spacing span x from -2 to 2.
        Instantiate(bugToSpawn, new Vector2(-2f, transform.position.y), Quaternion.identity);
        Instantiate(bugToSpawn, new Vector2(-1f, transform.position.y), Quaternion.identity);
        Instantiate(bugToSpawn, new Vector2(0f, transform.position.y), Quaternion.identity);
        Instantiate(bugToSpawn, new Vector2(1f, transform.position.y), Quaternion.identity);
        Instantiate(bugToSpawn, new Vector2(2f, transform.position.y), Quaternion.identity);

        Destroy(att, 0.5f);
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, and rolls with no case fall through to
    /// bugs[0], which weights the weakest bug. For counts 10 to 24 the roll is 0, 1 or 2: 0 and 1
    /// give bugs[0] (two thirds), 2 gives bugs[1].
    /// </summary>
    GameObject PickBug()
    {
        if (spawnCount < 10)
        {
            return bugs[0];
        }
        else if (spawnCount < 25)
        {
            switch(Random.Range(0, 3))
            {
                case 0:
                    return bugs[0];
                case 2:
                    return bugs[1];
            }
        }
        else if (spawnCount < 50)
        {
            switch (Random.Range(0, 4))
            {
                case 0:
                    return bugs[0];
                case 2:
                    return bugs[1];
                case 3:
                    return bugs[2];
            }
        }
        else if (spawnCount < 75)
        {
            switch (Random.Range(0, 6))
            {
                case 0:
                    return bugs[0];
                case 3:
                    return bugs[1];
                case 4:
                    return bugs[2];
                case 5:
                    return bugs[3];
            }
        }
        else if (spawnCount < 100)
        {
            switch (Random.Range(0, 7))
            {
                case 0:
                    return bugs[0];
                case 3:
                    return bugs[1];
                case 4:
                    return bugs[2];
                case 5:
                    return bugs[3];
                case 6:
                    return bugs[4];
            }
        }
        else
        {
            // From 100 spawns on, rolls 0 to 3 all give bugs[0] (4 in 9) and each other type gets
            // 1 in 9.
            switch (Random.Range(0, 9))
            {
                case 0:
                    return bugs[0];
                case 4:
                    return bugs[1];
                case 5:
                    return bugs[2];
                case 6:
                    return bugs[3];
                case 7:
                    return bugs[4];
                case 8:
                    return bugs[5];
            }
        }

        return bugs[0];
    }
}
