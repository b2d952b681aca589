/*
 * Builds the plane shop: one button per plane from PlaneLister, each with a lock overlay showing
 * its price unless owned. Ownership, coins and the chosen plane live in PlayerPrefs, where a
 * plane's name maps to 1 once bought and "currentPlane" holds the selection. Pressing an owned
 * plane selects it and shows its stats; pressing a locked one opens a buy panel whose button is
 * rewired to Buy for that plane, which spends coins, unlocks and selects it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CustomizerHandler : MonoBehaviour
{
    public GameObject planesLayout;
    public GameObject planeObject;
    public GameObject lockObject;
    public Image planeView;
    public Text coinsText;
    public GameObject buyOuterPanel;
    public Image buyThumb;
    public Text buyLabel;
    public Button buyButton;
    public GameObject messagePanel;

    public Text buySpeed;
    public Text buyHitpoints;
    public Text buyShootCooldown;

    public Text speed;
    public Text hitpoints;
    public Text shootCooldown;

    /// <summary>
    /// Parallel arrays indexed like PlaneLister.planeNamesList, which PlanePressed and Buy rely on.
    /// </summary>
    private GameObject[] locks;
    private GameObject[] planes;

    void Start()
    {
        planes = new GameObject[PlaneLister.planeNamesList.Length];
        locks = new GameObject[PlaneLister.planeNamesList.Length];
        for (int i = 0; i < PlaneLister.planeNamesList.Length; i++)
        {
            // A fresh copy per iteration so each listener keeps its own index; capturing the for
            // variable i would give every button the final value.
            var index = i;
            planes[i] = Instantiate(planeObject, planesLayout.transform);
            planes[i].GetComponent<Image>().sprite = PlaneLister.GetSpriteForName(PlaneLister.planeNamesList[i]);
            Button b = planes[i].GetComponent<Button>();
            b.onClick.AddListener(delegate
            {
                PlanePressed(index);
            });

            // The lock is parented to its button so it overlays it; its first child holds the
            // price text.
            locks[i] = Instantiate(lockObject, planes[i].transform);
        }

        // Width fits 180 per button, 45 between buttons and 70 of padding; for 3 planes that is
        // 540 + 70 + 90 = 700. Height is fixed at 284.
        planesLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(planes.Length * 180 + 70 + (planes.Length - 1) * 45, 284);

        coinsText.text = PlayerPrefs.GetInt("coins", 0).ToString();
        // Falls back to "normal" when nothing is chosen; the menu always marks that plane as
        // owned.
        planeView.sprite = PlaneLister.GetSpriteForName(PlayerPrefs.GetString("currentPlane", "normal"));

        speed.text = "Speed: " + PlaneLister.GetSpeedForName(PlayerPrefs.GetString("currentPlane", "normal")).ToString();
        hitpoints.text = "Hitpoints: " + PlaneLister.GetHitpointsForName(PlayerPrefs.GetString("currentPlane", "normal")).ToString();
        shootCooldown.text = "Shoot cooldown: " + PlaneLister.GetCooldownForName(PlayerPrefs.GetString("currentPlane", "normal")).ToString();

        for (int i = 0; i < locks.Length; i++)
        {
            // Owned planes hide their lock; the rest keep it and show the price.
            if (PlayerPrefs.GetInt(PlaneLister.planeNamesList[i], 0) == 1)
            {
                locks[i].SetActive(false);
            }
            else
            {
                locks[i].transform.GetChild(0).GetComponent<Text>().text = PlaneLister.GetPriceForName(PlaneLister.planeNamesList[i]).ToString();
            }
        } 
    }

    private void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            Back();
        }
    }

    public void Back()
    {
        SceneManager.LoadScene(0);
    }

    public void PlanePressed(int index)
    {
        // Ownership is read fresh, so a plane bought earlier in this scene counts as owned.
        if (PlayerPrefs.GetInt(PlaneLister.planeNamesList[index], 0) == 1)
        {
            planeView.sprite = PlaneLister.GetSpriteForName(PlaneLister.planeNamesList[index]);
            speed.text = "Speed: " + PlaneLister.GetSpeedForName(PlaneLister.planeNamesList[index]).ToString();
            hitpoints.text = "Hitpoints: " + PlaneLister.GetHitpointsForName(PlaneLister.planeNamesList[index]).ToString();
            shootCooldown.text = "Shoot cooldown: " + PlaneLister.GetCooldownForName(PlaneLister.planeNamesList[index]).ToString();

            PlayerPrefs.SetString("currentPlane", PlaneLister.planeNamesList[index]);
        }
        else 
        {
            buyOuterPanel.SetActive(true);
            buyThumb.sprite = PlaneLister.GetSpriteForName(PlaneLister.planeNamesList[index]);

            buySpeed.text = PlaneLister.GetSpeedForName(PlaneLister.planeNamesList[index]).ToString();
            buyHitpoints.text = PlaneLister.GetHitpointsForName(PlaneLister.planeNamesList[index]).ToString();
            buyShootCooldown.text = PlaneLister.GetCooldownForName(PlaneLister.planeNamesList[index]).ToString();

            var price = PlaneLister.GetPriceForName(PlaneLister.planeNamesList[index]);
            buyLabel.text = "Do you want to buy this item? \nIt costs " + price + " coins";
            // Clears the previous plane's handler so the button only buys the plane now shown.
            buyButton.onClick.RemoveAllListeners();

            buyButton.onClick.AddListener(delegate
            {
                Buy(price, index);
            });
        }
    }

    void Buy(int price, int index)
    {
        // Rechecks ownership so a repeated click cannot charge twice.
        if (PlayerPrefs.GetInt(PlaneLister.planeNamesList[index], 0) == 0)
        {
            if (PlayerPrefs.GetInt("coins", 0) >= price)
            {
                // Deducts the price and refreshes the coin label before unlocking.
                PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - price);
                coinsText.text = PlayerPrefs.GetInt("coins", 0).ToString();

                PlayerPrefs.SetInt(PlaneLister.planeNamesList[index], 1);
                planeView.sprite = PlaneLister.GetSpriteForName(PlaneLister.planeNamesList[index]);

                speed.text = "Speed: " + PlaneLister.GetSpeedForName(PlaneLister.planeNamesList[index]).ToString();
                hitpoints.text = "Hitpoints: " + PlaneLister.GetHitpointsForName(PlaneLister.planeNamesList[index]).ToString();
                shootCooldown.text = "Shoot cooldown: " + PlaneLister.GetCooldownForName(PlaneLister.planeNamesList[index]).ToString();

                PlayerPrefs.SetString("currentPlane", PlaneLister.planeNamesList[index]);

                locks[index].SetActive(false);

                buyOuterPanel.SetActive(false);
            }
            else 
            {
                // Too few coins: closes the panel and shows a message that StopMessage hides two
                // seconds later.
                buyOuterPanel.SetActive(false);
                messagePanel.SetActive(true);
                Invoke("StopMessage", 2f);
            }
        }

        // The listener is removed in every case, so another purchase needs a fresh press on a
        // plane.
        buyButton.onClick.RemoveAllListeners();
    }

    void StopMessage()
    {
        messagePanel.SetActive(false);
    }
}
