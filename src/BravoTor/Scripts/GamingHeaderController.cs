/*
 * Each frame, this copies game and inventory state onto a heads-up display: the score multiplier,
 * a zero-padded score, money, the current missile's count and icon, and countdown bars for three
 * timed effects. Start must run first, because it stores the size of the first bar's mask (which
 * setProgress scales for all three bars) and the Animator used to pulse the multiplier. While the
 * game manager locks the header, the panel, pause button and bars are hidden and nothing else is
 * refreshed that frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamingHeaderController : MonoBehaviour
{
    public GameObject container;
    public Text speedLabel;
    public Text rocketLabel;
    public Image rocketImage;
    public Text scoreLabel;
    public Text moneyLabel;
    public GameObject progressBarOneMask;
    public Image progressBarOneIcon;
    public GameObject progressBarOne;
    public GameObject progressBarTwoMask;
    public Image progressBarTwoIcon;
    public GameObject progressBarTwo;
    public GameObject progressBarThreeMask;
    public Image progressBarThreeIcon;
    public GameObject progressBarThree;
    public GameObject pauseButton;
    /// <summary>
    /// The score is padded from this string, so its length of nine sets the displayed width.
    /// </summary>
    string maxScoreMask = "000000000";

    /// <summary>
    /// This is the full size of the first bar's mask, and all three bars are scaled from it, so
    /// their masks are expected to share that size.
    /// </summary>
    Vector2 progressMaskSize;

    Animator scoreAnimator;

    void Start()
    {
        // The sizeDelta read here is the full-height reference, so this must happen before any
        // setProgress call shrinks a mask.
        progressMaskSize = (progressBarOneMask.transform as RectTransform).sizeDelta;
        progressBarOneIcon.sprite = Resources.Load<Sprite>("icon_shield");
        progressBarTwoIcon.sprite = Resources.Load<Sprite>("icon_magnet");
        progressBarThreeIcon.sprite = Resources.Load<Sprite>("icon_nitro");
        // The Animator comes from the speed label, not the score label, and it runs only while
        // nitro time remains.
        scoreAnimator = speedLabel.GetComponent<Animator>();
    }

    void Update()
    {
        if (GameManager.Instance.IsLockGamingHeader)
        {
            container.SetActive(false);
            pauseButton.SetActive(false);

            progressBarOne.SetActive(false);
            progressBarTwo.SetActive(false);
            progressBarThree.SetActive(false);

            return;
        }

        container.SetActive(true);
        pauseButton.SetActive(true);

        speedLabel.text = "x" + GameManager.Instance.CurrentScoreCoefficient.ToString();

        // Any remaining nitro time turns the multiplier red and starts its animation, and the
        // normal colour returns once the time reaches zero.
        if (GameManager.Instance.nitroCurrentTime > 0f)
        {
            speedLabel.color = new Color(161f / 255f, 35f / 255f, 2f / 255f);            
            scoreAnimator.enabled = true;
        }
        else
        {
            speedLabel.color = new Color(211f / 255f, 255f / 255f, 252f / 255f, 255f / 255f);
            scoreAnimator.enabled = false;
        }

        string currentScore = GameManager.Instance.CurrentScore.ToString();
        // For example, score 1234 has 4 digits, so 5 zeros from the mask are prefixed to give
        // "000001234".
        int restNumbersAmount = maxScoreMask.Length - currentScore.Length;

        string mask = maxScoreMask.Substring(0, restNumbersAmount);

        scoreLabel.text = mask + currentScore;

        // The money label may be unassigned, and the null check lets the header work without it.
        if (moneyLabel != null)
        {
            moneyLabel.text = GameManager.Instance.CurrentMoney.ToString();
        }

        if (InventoryManager.Instance.CurrentMissile != null){
        StoreItem currentItem = InventoryManager.Instance.getItem(InventoryManager.Instance.CurrentMissile);
        
        // The missile count and icon show only when the selected missile resolves to an item with
        // at least one in inventory; otherwise both are hidden.
        if (currentItem != null && currentItem.amountInInventory > 0)   
        {
           rocketLabel.gameObject.SetActive(true);
           rocketLabel.text = currentItem.amountInInventory.ToString(); 
           
           rocketImage.gameObject.SetActive(true);
           rocketImage.sprite = currentItem.icon;
        }
        else
        {
            rocketLabel.gameObject.SetActive(false);
            rocketImage.gameObject.SetActive(false);
        }
        }
        else
        {
            rocketLabel.gameObject.SetActive(false);
            rocketImage.gameObject.SetActive(false);
        }

        if (GameManager.Instance.shieldCurrentTime > 0f)
        {
            progressBarOne.SetActive(true);

            // This passes the fraction of shield time left, so 3 of 10 seconds passes 0.3.
            setProgress(progressBarOneMask, GameManager.Instance.shieldCurrentTime/GameManager.Instance.shieldTime);
        }
        else
        {
            progressBarOne.SetActive(false);
        }

        if (GameManager.Instance.magnetCurrentTime > 0f)
        {
            progressBarTwo.SetActive(true);

            setProgress(progressBarTwoMask, GameManager.Instance.magnetCurrentTime / GameManager.Instance.magnetTime);
        }
        else
        {
            progressBarTwo.SetActive(false);
        }

        if (GameManager.Instance.nitroCurrentTime > 0f)
        {
            progressBarThree.SetActive(true);

            setProgress(progressBarThreeMask, GameManager.Instance.nitroCurrentTime / GameManager.Instance.nitroTime);
        }
        else
        {
            progressBarThree.SetActive(false);
        }
    }


    void setProgress(GameObject progressObject, float value)
    {
        // Only the height scales while the width stays at the reference, so with a reference
        // height of 100, a value of 0.3 gives a height of 30.
        float progressH = progressMaskSize.y * value;
        (progressObject.transform as RectTransform).sizeDelta = new Vector2(progressMaskSize.x, progressH);
    }
}
