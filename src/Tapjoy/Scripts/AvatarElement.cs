/*
 * Polls GameManager every frame to drive the in-game header avatar and the
 * points-left-to-high-score label. A non-empty avatarUrl starts at most one download coroutine per
 * component; otherwise the blank avatar is shown. While playing with the header unlocked, the
 * label shows the remaining gap and logs beat_high_score when that gap closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AvatarElement : MonoBehaviour
{
    public Image avatarImage;
    public GameObject avatarMask;
    public Text leftToHighScoreLabel;
    public GameObject avatarContainer;
    public Sprite blankPlayAvatar;
    /// <summary>
    /// Set when the download starts and never reset, so even after a failed request no second
    /// download is made.
    /// </summary>
    bool loadAvatarProcessStarted = false;

    public void Update()
    {
        if (GameManager.Instance.IsLockGamingHeader)
        {
            avatarContainer.SetActive(false);
        }

        if (GameManager.Instance.avatarUrl != string.Empty)
        {
            loadAvatar();
        }
        else
        {
            avatarImage.sprite = blankPlayAvatar;
        }

        if (GameManager.Instance.highScore - GameManager.Instance.CurrentScore > 0 && !GameManager.Instance.IsLockGamingHeader && GameManager.Instance.IsPlaying)
        {
            leftToHighScoreLabel.text = (GameManager.Instance.highScore - GameManager.Instance.CurrentScore).ToString();
            leftToHighScoreLabel.gameObject.SetActive(true);
            avatarContainer.SetActive(true);
        }
        else
        {
            // The label was still visible, so this fires on the frame the score reaches the high
            // score; the label is then hidden, so the action is logged only once.
            if(leftToHighScoreLabel.gameObject.activeSelf && GameManager.Instance.highScore - GameManager.Instance.CurrentScore <= 0)
            {
                StatisticsManager.Instance.includeAction("beat_high_score", string.Empty, 1f, false);
            }

            leftToHighScoreLabel.gameObject.SetActive(false);
        }
    }


    void loadAvatar()
    {
        if (!loadAvatarProcessStarted)
        {
            StartCoroutine(LoadAvatarCoroutine());
        }
    }

    IEnumerator LoadAvatarCoroutine()
    {
        loadAvatarProcessStarted = true;

        WWW www = new WWW(GameManager.Instance.avatarUrl);
        yield return www;

        if (www.error != null)
        {
            yield break;
        }

        avatarMask.SetActive(true);

        Texture2D texture = www.texture;
        // Uses the full downloaded texture with its pivot at the center.
        avatarImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }            
}
