/*
 * Plays the game's sound effects through one shared instance that other scripts reach via the
 * static field. Every effect swaps the clip on a single effects source, so starting a new sound
 * cuts off the one already playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource effectsSource;
    public AudioSource backgroundSource;

    public AudioClip shoot;
    public AudioClip explosion;
    public AudioClip gameOver;
    public AudioClip hitted;

    private void Start()
    {
        instance = this;
    }

    public void PlayShoot()
    {
        effectsSource.clip = shoot;
        effectsSource.Play();
    }

    public void PlayExplosion()
    {
        effectsSource.clip = explosion;
        effectsSource.Play();
    }

    public void PlayHitted()
    {
        effectsSource.clip = hitted;
        effectsSource.Play();
    }

    public void PlayGameOver()
    {
        // The background source is stopped first so the game-over clip is not mixed with music.
        backgroundSource.Stop();
        effectsSource.clip = gameOver;
        effectsSource.Play();
    }
}
