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
        Vector3 height = (base.transform as RectTransform).sizeDelta;

        label.fontSize = (int) (height.x * 0.07f);
        buyLabel.fontSize = (int) (height.x * 0.07f);
    }
}
