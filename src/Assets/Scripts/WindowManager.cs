/*
 * Acts as a singleton hub for the game's UI. Windows are opened and closed by looking up a
 * component by its type name on this object and treating it as IGuiWindow; the constants hold
 * those names. It also routes the Android back key and the pause button to a pause request, and
 * shows captured snapshots as the pause background. Hiding the splash screen triggers a one-time
 * main-menu screenshot, and startTutorial shows or removes the tutorial object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class WindowManager : MonoBehaviour 
{	
	public const String NOT_ENOUTH_MONEY_WINDOW = "NotEnouthMoneyWindow";
	public const String FINISH_WINDOW = "FinishWindowController";
	public const String SOS_WINDOW = "SOSWindowController";
	public const String PAUSE_WINDOW = "PauseWindowController";

	public GameObject bgImageGO;
	public GameObject splashScreen;
	public GameObject tutotialObject;

	private static WindowManager instance = null;
	public static WindowManager Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}

	void Start () 
	{
		if (GameManager.Instance.splashScreenShowed == true)
		{
			hideSplashScreen();
		}
	}

	void Update () 
	{
		if (Application.platform == RuntimePlatform.Android)
		{
		    if (Input.GetKeyDown(KeyCode.Escape))
		    {
		        GameManager.Instance.prePauseGame();
		    }
		}
	}

	public void openWindow (String windowName)
	{
		// GetComponent with a string finds a component by type name. A missing component, or one
		// that is not an IGuiWindow, is silently ignored.
		IGuiWindow window = GetComponent (windowName) as IGuiWindow;
		if (window != null) 
		{
			window.open ();
		}
	}

	public void openWindow (string windowName, string param)
	{
		IGuiWindow window = GetComponent (windowName) as IGuiWindow;
		if (window != null) 
		{
			window.open ();
			// Param is assigned after open(), so open runs before the new value is in place.
			window.Param = param;
		}
	}

	public void closeWindow (String windowName)
	{
		IGuiWindow window = GetComponent (windowName) as IGuiWindow;
		if (window != null) 
		{
			window.close ();
		}
	}

	public void handler_pauseButtonClick()
	{
		// Pause requests are ignored while the game is in its pre-lose state.
		if (GameManager.Instance.isPreLoseGame)
		{
			return;
		}

		GameManager.Instance.prePauseGame ();
	}

	public void FillShapshot (Texture2D tex)
	{
		Sprite newSpriteShapshot = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		Image bgImage = bgImageGO.GetComponent<Image> ();
		bgImageGO.SetActive (true);
		bgImage.sprite = newSpriteShapshot;
		
		// The pause flow continues only after the captured frame is on screen. This is the end of
		// CameraScript.TakeInGameSnapshot.
		GameManager.Instance.postPauseGame ();
	}

	public void HideSnapShot ()
	{
		bgImageGO.SetActive (false);
	}

	public void hideSplashScreen()
	{
		GameManager.Instance.splashScreenShowed = true;
		if (splashScreen)
		{
			splashScreen.SetActive(false);
			Destroy(splashScreen);
		}
		
		// The flag is static, so the menu screenshot is taken once per run even when the scene
		// reloads. The menu is hidden and locked until handler_snapShotGeted unlocks it.
		if (!snapShotTaked)
		{
			MainMenuButtonController mainMenuController = GetComponent<MainMenuButtonController>();
			mainMenuController.lockMenuForScreenShot = true;
			mainMenuController.mainMenu.SetActive(false);
			CameraScript.Instance.TakeSnapshot(handler_snapShotGeted);
			snapShotTaked = true;
		}
	}
    
	static bool snapShotTaked = false;
    
	void handler_snapShotGeted()
	{
		MainMenuButtonController mainMenuController = GetComponent<MainMenuButtonController>();
		mainMenuController.lockMenuForScreenShot = false;
	}

	public void startTutorial()
	{
		// Outside tutorial state the tutorial object is destroyed, not merely hidden.
		if (GameManager.Instance.tutorialState)
        {
            if (tutotialObject != null)
            {
                tutotialObject.SetActive(true);
            }
        }
        else
        {
			Destroy(tutotialObject);
        }
	}
}
