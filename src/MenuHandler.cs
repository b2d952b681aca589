/*
 * Main menu: shows coins and the chosen plane, asks once for a nickname, starts menu music that
 * survives scene changes, and routes buttons to the game, shop, help and stats; Cancel quits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuHandler : MonoBehaviour
{
    public Text coins;
    public Image planeView;

    public GameObject nicknamePanel;
    public GameObject messagePanel;
    public GameObject statsPanel;

    public AudioSource backgroundSource;
    public AudioClip backgroundClip;

    /// <summary>
    /// Static so one music source persists between visits to the menu.
    /// </summary>
    public static AudioSource backgroundAudioSource;

    private void Start()
    {
        // Marks the default plane as owned on every load, so the shop never locks it.
        PlayerPrefs.SetInt("normal", 1);

        coins.text = PlayerPrefs.GetInt("coins", 0).ToString();
        planeView.sprite = PlaneLister.GetSpriteForName(PlayerPrefs.GetString("currentPlane", "normal"));

        if (!PlayerPrefs.HasKey("nickname")) 
        {
            nicknamePanel.SetActive(true);
        }

        // Only the first menu load adopts its own source; later loads keep the existing one, so
        // music continues without a second copy.
        if (backgroundAudioSource == null) 
        {
            backgroundAudioSource = backgroundSource;
            DontDestroyOnLoad(backgroundAudioSource);
            backgroundAudioSource.clip = backgroundClip;
        }

        // Play stops the music before leaving, so returning here restarts it.
        if (!backgroundAudioSource.isPlaying) 
        {
            backgroundAudioSource.Play();
        }
    }

    public void OnOkPressed(Text text)
    {
        var nickname = text.text;

        // Nicknames need at least 4 characters; shorter input shows a message for two seconds.
        if (nickname.Length >= 4)
        {
            PlayerPrefs.SetString("nickname", nickname);
            nicknamePanel.SetActive(false);
        }
        else 
        {
            messagePanel.SetActive(true);
            Invoke("StopMessage", 2f);
        }
    }

    void StopMessage()
    {
        messagePanel.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            Application.Quit();
        }
    }

    public void ShowInfo()
    {
        SceneManager.LoadScene(3);
    }

    public void Play()
    {
        if (backgroundAudioSource != null) 
        {
            backgroundAudioSource.Stop();
            SceneManager.LoadScene(1);
        }
    }

    public void Customize() 
    {
        SceneManager.LoadScene(2);
    }

    public void ShowStats()
    {
        statsPanel.SetActive(true);
    }
}
