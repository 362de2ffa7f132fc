/*
 * Fills one mission list row from a StatItem: the localized title, the current value rounded to a
 * whole number, and a check mark (the toggle's first child), which is shown once the value reaches
 * its goal.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItemRenderer : MonoBehaviour
{
    public Text titleLabel;
    public Text amountTitleLabel;
    public Text amountLabel;
    public GameObject toggle;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void init(StatItem item)
    {
        titleLabel.text = item.GetTranslate(LocaleManager.Instance.currentLanguage);
        amountTitleLabel.text = "You have:";
        amountLabel.text = string.Empty + Mathf.Round(item.Value);
        if (item.Value >= item.goalValue)
        {
            Transform checkMark = toggle.transform.GetChild(0);
            checkMark.gameObject.SetActive(true);
        }
    }

    public void destroyMe()
    {
        Destroy(gameObject);
    }
}
