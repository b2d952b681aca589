/*
 * Publishes plane data set on one component as static parallel arrays, so other code can look up a
 * plane's sprite, price, speed, hitpoints or cooldown by its name. Entry i of every array
 * describes the same plane. Awake copies the array references into the statics, so the getters
 * only work after that Awake has run.
 */
using UnityEngine;

public class PlaneLister : MonoBehaviour {

    public Sprite[] planeSprites;
    public string[] planeNames;
    public int[] planePrices;
    public float[] planeSpeeds;
    public int[] planeHitpoints;
    public float[] planeCooldowns;

    /// <summary>
    /// These hold the same array objects as the instance fields, and a later Awake on another
    /// PlaneLister replaces them.
    /// </summary>
    public static Sprite[] planeSpritesList;
    public static string[] planeNamesList;
    public static int[] planePricesList;
    public static float[] planeSpeedsList;
    public static int[] planeHitpointsList;
    public static float[] planeCooldownsList;

    void Awake() {
        planeSpritesList = planeSprites;
        planeNamesList = planeNames;
        planePricesList = planePrices;
        planeSpeedsList = planeSpeeds;
        planeHitpointsList = planeHitpoints;
        planeCooldownsList = planeCooldowns;
    }

    public static Sprite GetSpriteForName(string name) {
        int index = -1;
        // Linear scan by exact string match. With duplicate names, the first match wins.
        for (int i = 0; i < planeNamesList.Length; i++) {
            if (planeNamesList[i] == name) {
                index = i;
                break;
            }
        }
        // A name that is not in the list leaves index at -1, so this access throws
        // IndexOutOfRangeException. Callers must pass a listed name.
        return planeSpritesList[index];
    }
    
    public static int GetPriceForName(string name) {
        int index = -1;
        for (int i = 0; i < planeNamesList.Length; i++) {
            if (planeNamesList[i] == name) {
                index = i;
                break;
            }
        }
        // Same name lookup as the sprite getter, reading the price at the matched index.
        return planePricesList[index];
    }

    public static float GetSpeedForName(string name) {
        int index = -1;
        for (int i = 0; i < planeNamesList.Length; i++) {
            if (planeNamesList[i] == name) {
                index = i;
                break;
            }
        }
        return planeSpeedsList[index];
    }

    public static int GetHitpointsForName(string name) {
        int index = -1;
        for (int i = 0; i < planeNamesList.Length; i++) {
            if (planeNamesList[i] == name) {
                index = i;
                break;
            }
        }
        return planeHitpointsList[index];
    }

    public static float GetCooldownForName(string name) {
        int index = -1;
        for (int i = 0; i < planeNamesList.Length; i++) {
            if (planeNamesList[i] == name) {
                index = i;
                break;
            }
        }
        return planeCooldownsList[index];
    }
}
