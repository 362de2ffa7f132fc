/*
 * Shows a store car's price, or "in garage" with an emptied buy label when its cost is zero, and
 * each frame resizes both labels' fonts from the item's width.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarItemRenderer : MonoBehaviour
{
    public Text label;
    public Text buyLabel;
    public string carName;
    public int cost;

    void Start()
    {
        updatePrice();
    }

    public void updatePrice()
    {
        if (cost == 0)
        {
            label.text = "in garage";
            buyLabel.text = string.Empty;
        }
        else
        {
            label.text = cost.ToString();
        }
    }

    void Update()
    {
        Vector2 size = (transform as RectTransform).sizeDelta;

        // Font size is 7% of the width, truncated: a width of 300 gives size 21.
        label.fontSize = (int) (size.x * 0.07f);
        buyLabel.fontSize = (int) (size.x * 0.07f);
    }
}
