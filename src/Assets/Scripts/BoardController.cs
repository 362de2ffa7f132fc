/*
 * On start, shows the saved high score and snapshot sprite from GameManager; the menu button
 * resets the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardController : MonoBehaviour {

    public Text highScoreLabel;
    public Image bgImage;

	void Start () {
        highScoreLabel.text = GameManager.Instance.highScore.ToString();
        bgImage.sprite = GameManager.Instance.getSavedSnapshot();
    }
    
    public void handler_menuButtonClick()
    {
        GameManager.Instance.resetLevel();
    }
}
