/*
 * Fills the end-of-run window from GameManager, animates the run's coins and the total coins as
 * count-ups, and offers saved bonus boxes. open brings the panel to the front and calls
 * initValues. Each count-up step is a coroutine that waits and then starts the next one until the
 * target is reached. Bonus boxes take two taps: the first rolls and shows a prize and uses up a
 * box, and the second grants the prize and refreshes the window through initValues. OnDisable
 * zeroes the counters so the next opening counts up from the start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FinishWindowController : MonoBehaviour, IGuiWindow
{
    public GameObject panel;
    public Text totalLifes;
    public Text totalMoney;
    public Text currentMoney;
    public Text currentScore;
    public Image bonusImage;

    public Image currentMoneyImage;

    public Text bonustext;
    public Text bonusLeftText;
    public Text tapMeText;

    string param;

    /// <summary>
    /// Values currently shown by the count-ups; they carry over between open calls until OnDisable.
    /// </summary>
    int currentMoneyAmount = 0;
    int totalMoneyAmount = 0;

    /// <summary>
    /// A prize that was rolled but not yet granted; -1 or empty means none, and prizeState is true
    /// while a prize is pending.
    /// </summary>
    int moneyPrize = -1;
    string missilesPrize = string.Empty;
    int livesPrize = -1;
    bool prizeState = false;

    public void open()
    {
        if (panel != null)
        {
            panel.SetActive(true);

            (panel.transform as RectTransform).SetAsLastSibling();

            initValues();
        }
    }

    public string Param
    {
        set
        {
            param = value;
        }
    }

    public void close()
    {
        if (panel != null)
        {
            panel.gameObject.SetActive(false);
        }
    }

    void initValues()
    {
        totalLifes.text = GameManager.Instance.Lives.ToString();

        // Counts up only when behind the target; when both are 0 the coin label and icon are
        // hidden, and a value already reached is left as shown.
        if (currentMoneyAmount < GameManager.Instance.CurrentMoney)
        {
            StartCoroutine(enrollCurrentMoney());

            currentMoneyImage.gameObject.SetActive(true);
        }
        else if (currentMoneyAmount == 0)
        {
            currentMoney.text = string.Empty;

            currentMoneyImage.gameObject.SetActive(false);
        }

        // Starts from the total before this run's coins: a total of 1000 with 200 earned starts at
        // 800 and counts to 1000.
        totalMoneyAmount = GameManager.Instance.TotalMoney - GameManager.Instance.CurrentMoney;

        if (totalMoneyAmount < GameManager.Instance.TotalMoney)
        {
            StartCoroutine(enrollTotalMoney());
        }
        else
        {
            totalMoney.text = totalMoneyAmount.ToString();
        }

        if (currentScore != null)
        {
            currentScore.text = GameManager.Instance.CurrentScore.ToString();
        }

        // With boxes left the tappable box is shown; with none, bonusLeftText shows instead.
        if (GameManager.Instance.currentBoxAmount > 0)
        {
            bonusLeftText.gameObject.SetActive(false);

            bonusImage.sprite = Resources.Load<Sprite>("spacebox_icon");
            bonusImage.gameObject.SetActive(true);
            bonusImage.SetNativeSize();
            bonustext.gameObject.SetActive(true);
            tapMeText.gameObject.SetActive(true);

            bonustext.text = "You have "+GameManager.Instance.currentBoxAmount+" boxes";
        }
        else
        {
            bonusLeftText.gameObject.SetActive(true);

            bonusImage.gameObject.SetActive(false);
            bonustext.gameObject.SetActive(false);
            tapMeText.gameObject.SetActive(false);
        }
    }

    IEnumerator enrollCurrentMoney()
    {
        if (currentMoneyAmount <= GameManager.Instance.CurrentMoney)
        {
            int delta = GameManager.Instance.CurrentMoney -currentMoneyAmount;

            // Small gaps close by 1 per step and larger ones by half, using integer division:
            // counting from 0 to 20 shows 10, 15, 17, 18, 19, 20.
            if (delta < 3)
            {
                currentMoneyAmount ++;
            }
            else
            {
                currentMoneyAmount += (int) Mathf.Round(delta / 2);
            }

            currentMoney.text = currentMoneyAmount.ToString();

            yield return new WaitForSeconds(0.05f);

            if (currentMoneyAmount < GameManager.Instance.CurrentMoney)
            {
               // After each 0.05 second wait a new coroutine is chained instead of looping.
               StartCoroutine(enrollCurrentMoney()); 
            }
        }
    }

    IEnumerator enrollTotalMoney()
    {
        if (totalMoneyAmount <= GameManager.Instance.TotalMoney)
        {
            int delta = GameManager.Instance.TotalMoney - totalMoneyAmount;

            if (delta < 3)
            {
                totalMoneyAmount ++;
            }
            else
            {
                totalMoneyAmount += (int) Mathf.Round(delta / 2);
            }

            totalMoney.text = totalMoneyAmount.ToString();

            // Total coins step every 0.1 seconds, half the pace of the run's coins.
            yield return new WaitForSeconds(0.1f);

            if (totalMoneyAmount < GameManager.Instance.TotalMoney)
            {
                StartCoroutine(enrollTotalMoney()); 
            }
        }
    }

    public void handler_bonusImageClicked()
    {
        Image itemImage = bonusImage.GetComponent<Image>();

        // Second tap: grants whichever prize was rolled, clears the pending state and redraws the
        // labels from the new totals.
        if (prizeState)
        {
            if (moneyPrize != -1)
            {
                GameManager.Instance.TotalMoney += moneyPrize;
            }
            else if (missilesPrize != string.Empty)
            {
                InventoryManager.Instance.addToInventory(missilesPrize);
            }
            else if (livesPrize != -1)
            {
                GameManager.Instance.Lives += livesPrize;
            }

            prizeState = false;

            moneyPrize = -1;
            missilesPrize = string.Empty;
            livesPrize = -1;

            initValues();
        }
        else
        {
            // A first tap with no boxes left does nothing.
            if (GameManager.Instance.currentBoxAmount > 0)
            {
            prizeState = true;
            tapMeText.gameObject.SetActive(false);

            float starProbability = Random.value;
            float typeProbability = Random.value;

            // Same 88/7/5 split as the garage box, but coins run 300 to 600 for 75% of rolls and
            // 600 to 1500 otherwise, and lives are 1 to 3 for 90%.
            if (starProbability < 0.88f)
            {
                if (typeProbability <= 0.75f)
                {
                    moneyPrize = (int) Mathf.Round(300f + 300f *Random.value);
                }
                else
                {
                    moneyPrize = (int) Mathf.Round(600f + 900f *Random.value);
                }
            }
            else if (starProbability < 0.95f)
            {
                if (typeProbability < 0.75f)
                {
                    missilesPrize = "missile_syringe";
                }
                else
                {
                    missilesPrize = "missile_ticket";
                }
            }
            else
            {
                if (typeProbability < 0.9f)
                {
                    livesPrize = (int) Mathf.Round(1f + 2f *Random.value);
                }
                else
                {
                    livesPrize = (int) Mathf.Round(3f + 6f *Random.value);
                }
            }

            if (moneyPrize != -1)
            {
                itemImage.sprite = Resources.Load<Sprite>("coinTexture");
                bonustext.text = moneyPrize.ToString() + " coins, tap to get";
            }
            else if (missilesPrize != string.Empty)
            {
                // getItem only reads the item for display; the inventory changes on the second
                // tap.
                StoreItem item = InventoryManager.Instance.getItem(missilesPrize);

                itemImage.sprite = item.icon;
                bonustext.text = "" + item.title + ", tap to get";
            }
            else if (livesPrize != -1)
            {
                itemImage.sprite = Resources.Load<Sprite>("lifeTraingle");
                bonustext.text = livesPrize.ToString() + " lives, tap to get";
            }

            // The box is used up when its prize is rolled, before the prize is granted.
            GameManager.Instance.currentBoxAmount --;
            }
        }
    }

    public void handler_replayButton()
    {
        GameManager.Instance.resetLevel();
    }

    public void handler_returnToMenuButton()
    {
        GameManager.Instance.IsMenuState = true;
        GameManager.Instance.resetLevel();
        close();
    }

    void OnDisable()
    {
        // Reset so the next opening counts from zero and recomputes where the total starts.
        currentMoneyAmount = 0;
        totalMoneyAmount = 0;
    }
}
