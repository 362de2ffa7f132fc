/*
 * Persistent singleton that ties Tapjoy placements to game startup and rewards. Awake subscribes
 * to Tapjoy and game events and starts a 25-second fallback. Loading continues (splash hidden,
 * theme played, login tried) on whichever comes first: the launch ad shown, unavailable or
 * failing, a connect with ads disabled, the fallback, or Start on non-Android platforms. The
 * launch full-screen ad is reloaded after every show and replayed on later GameScene loads.
 * Currency and reward events add to TotalMoney.
 */
using UnityEngine;
using System.Collections;

public class TapjoyController : MonoBehaviour
{
	public static TapjoyController Instance;

		/// <summary>
		/// Set only in HandleOnConnectSuccess. Direct video, the offer-wall event and level-load
		/// logic return early while it is false.
		/// </summary>
		bool _connected = false;



		private TapjoyUnity.TJPlacement directVideo = null;
		private TapjoyUnity.TJPlacement fullScreenAdd = null;
		private TapjoyUnity.TJPlacement offerWall = null;
		/// <summary>
		/// Separates the launch ad, shown as soon as it is ready and ending loading when shown,
		/// from later full-screen ads, which are only marked ready and shown on a level load.
		/// </summary>
		bool firstAddShown = false;
		private bool _contentIsReady = false;
		/// <summary>
		/// Set by continueGameLoading so the 25-second fallback does nothing once loading has
		/// already continued.
		/// </summary>
		private bool _disableEmergencyLoad = false;
		
		private const string PLAIN_AD = "Ad_app_launch";
		private const string DIRECT_PALY_AD = "Video_app_launch";
		private const string OFFER_WALL = "Offerwall_ad";

		
		
		#region Object's Lifecycle
		
		void Awake() 
		{
			// A second instance destroys only this component, not its game object, and skips init,
			// so only the first instance subscribes handlers.
			if (Instance == null)
			{
				Instance=this;
			// Will not destroy this game object when loading a new scene
			DontDestroyOnLoad(this);
			
			this.init();
			}
			else
			{
				Destroy(this);
			}

		}
		
		void Start() 
		{
		// Off Android, loading continues at once instead of waiting for the ad flow.
		if(Application.platform!=RuntimePlatform.Android) {
			this.continueGameLoading();
		}
		}
		
		void init() {
		TapjoyUnity.Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
			
			// The handler is subscribed first, then run directly if the SDK is already connected,
			// so the launch placement still gets requested.
			if(TapjoyUnity.Tapjoy.IsConnected) {
				Debug.Log("i'm aleady conncted ");
				HandleOnConnectSuccess();
			}
			TapjoyUnity.Tapjoy.OnConnectFailure += HandleOnConnectFailure;
			TapjoyUnity.Tapjoy.OnEarnedCurrency += OnEarnedCurrencyHandle;
			
			// Setup our handlers.
			TapjoyUnity.TJPlacement.OnRewardRequest += OnRewardRequestHandler;
			TapjoyUnity.TJPlacement.OnRequestSuccess += HandleOnPlacementRequestSuccess;
			TapjoyUnity.TJPlacement.OnRequestFailure += HandleOnPlacementRequestFailure;
			TapjoyUnity.TJPlacement.OnContentReady += HandleOnPlacementContentReady;
			TapjoyUnity.TJPlacement.OnContentShow += HandleOnPlacementContentShow;
			
			GlobalEventManager.startGame +=	HandleStartGameEvent;
			GlobalEventManager.showOfferWall += HandlerShowOfferWall;

		this.StartCoroutine(EmergencyLoadCoroutine());

		}

		#endregion

	void HandleStartGameEvent() {
		LoadDirectPlay();
	}

	void HandlerShowOfferWall() {
		if(!this._connected) {
			return;
		}
		this.LoadOfferWall();
	}


	IEnumerator EmergencyLoadCoroutine() {
		yield return new WaitForSeconds(25f);
		if(!this._disableEmergencyLoad) {
		    Debug.Log("emergency load called");
			continueGameLoading();
		}

	}

	public bool IsDirectPlayContentAvailible {
		get {
			return this.directVideo != null && this.directVideo.IsContentReady();
		}

	}

	public void showDirectPlayVideo() {
		if(this.directVideo!=null && this.directVideo.IsContentReady()) {
			this.directVideo.ShowContent();
		}
	}

	public void showOffers() {
	}
	
	public void updateTapjoyPoints ()
	{

	}

	/// <summary>
	/// Unity's scene-load message. A ready full-screen ad is shown only when GameScene loads in
	/// menu state; otherwise a new full-screen request is made. The currency balance is refreshed
	/// in both cases.
	/// </summary>
	public void OnLevelWasLoaded() {

		if(!this._connected) {
			return;
		}

		if(GameManager.Instance.disableAdd) {
			return;
		}

	

		if(this._contentIsReady && Application.loadedLevelName == "GameScene" && GameManager.Instance.IsMenuState) {
			StartCoroutine(showContent());
		} else {
			LoadPlainPlacement();
		}



		TapjoyUnity.Tapjoy.GetCurrencyBalance();
	}
	
	void OnEarnedCurrencyHandle(string currencyName, int amount)
	{
		Debug.Log("!!!!!!!!!!!!!!!! OnEarnedCurrencyHandle cName this handler may called after shown vider: " + currencyName + ", amount "+amount);
		
			// This handler and OnRewardRequestHandler each add their own amount to TotalMoney and
			// refresh all headers, independently of each other.
			GameManager.Instance.TotalMoney += amount;
		GlobalEventManager.updateAllHeders();
	
	}

	public void OnRewardRequestHandler(TapjoyUnity.TJPlacement tjPlacement, TapjoyUnity.TJActionRequest actionReqeust, string itemId, int quantity) {

		GameManager.Instance.TotalMoney += quantity;
		GlobalEventManager.updateAllHeders();
		Debug.Log("OnRewardRequestHandler cName: " + actionReqeust + ", quantity " + quantity);   
		}

	IEnumerator showContent() {
		// The ad is shown after a 0.1-second delay, not inside OnLevelWasLoaded itself.
		yield return new WaitForSeconds(0.1f);
		this.fullScreenAdd.ShowContent();
	}
	
	void HandleOnConnectSuccess()
	{
		this._connected = true;
		TapjoyUnity.Tapjoy.GetCurrencyBalance();
		// With ads disabled, loading continues at once and no launch ad is requested. Otherwise
		// the placement callbacks carry loading forward.
		if(GameManager.Instance.disableAdd) {
			Debug.Log("add was disabled by purchase");
			this.continueGameLoading();
			return;
		}
		this.LoadPlainPlacement();
	}
	
	void HandleOnConnectFailure()
	{
	Debug.Log("HandleOnConnectFailure");
	}
	
	void LoadPlainPlacement() {
		// The placement is created once and reused, and each call issues a new content request.
		if( this.fullScreenAdd == null) {
			this.fullScreenAdd = TapjoyUnity.TJPlacement.CreatePlacement(PLAIN_AD);
		}
		
		if(this.fullScreenAdd!=null) {
			Debug.Log("ShowPlacementAppLaunch after connect");
			this.fullScreenAdd.RequestContent();
		}
	}


		void LoadDirectPlay() {
		Debug.Log("LoadDirectPlay, connected = "+this._connected);
		if(!this._connected) {
			return;
		}
			if( this.directVideo == null) {
				this.directVideo = TapjoyUnity.TJPlacement.CreatePlacement(DIRECT_PALY_AD);
			}
			
		if(this.directVideo!=null) {
				this.directVideo.RequestContent();
		}
		}

	void LoadOfferWall() {
		// Checks the SDK's IsConnected rather than _connected. The offer wall is shown in
		// HandleOnPlacementRequestSuccess as soon as its request returns content.
		if(!TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}
			Debug.Log("LoadOfferWall, connected = "+this._connected);
		
		if( this.offerWall == null) {
			this.offerWall = TapjoyUnity.TJPlacement.CreatePlacement(OFFER_WALL);
		}
		
		if(this.offerWall!=null) {
			this.offerWall.RequestContent();
		}
	}

		// Raised when a Tapjoy Placement successfully reponsded to a content request from the server.
		public void HandleOnPlacementRequestSuccess(TapjoyUnity.TJPlacement tjPlacement)
		{

			Debug.Log("HandleOnPlacementRequestSuccess,"+tjPlacement.GetName()+" content availible: " + tjPlacement.IsContentAvailable());
			// An empty launch-ad response continues loading so the game does not stay on the
			// splash screen; empty responses for other placements are ignored.
			if(!tjPlacement.IsContentAvailable()) {
				if(tjPlacement == this.fullScreenAdd) {
					this.continueGameLoading();
				}

				return;
			}

		if(tjPlacement == this.offerWall) {
			Debug.Log("HandleOnPlacementRequestSuccess try to show offerwall");
			tjPlacement.ShowContent();
		}




		}
		
		// Raised when content for a Tapjoy Placement couldn't be retrieved, check error for the cause.
		public void HandleOnPlacementRequestFailure(TapjoyUnity.TJPlacement tjPlacement, string error)
		{
			// A failed request for any placement continues loading.
			this.continueGameLoading();
		}

		
		// Raised when content for a Tapjoy Placement successfully downloaded and is ready to be displayed.
		public void HandleOnPlacementContentReady(TapjoyUnity.TJPlacement tjPlacement)
		{
			// Example: the first launch ad becomes ready in menu state and is shown. If the game
			// is not in menu state, nothing happens and firstAddShown stays false. After the first
			// show, readiness is only recorded in _contentIsReady.
			if(!this.firstAddShown && tjPlacement == this.fullScreenAdd) {
				if(GameManager.Instance.IsMenuState) {
					tjPlacement.ShowContent();
				}
			} else if(tjPlacement == this.fullScreenAdd) {
			this._contentIsReady = true;
			}  else if(tjPlacement == this.directVideo) {
				Debug.Log("direct video content loaded");
			}
		}


		// Raised when content for a Tapjoy Placement is presented as a result of calling ShowContent.
		public void HandleOnPlacementContentShow(TapjoyUnity.TJPlacement tjPlacement)
		{
			// The first launch-ad show continues loading and sets firstAddShown. Every full-screen
			// show then requests the next ad and clears _contentIsReady, so OnLevelWasLoaded waits
			// for new content.
			if(!this.firstAddShown && tjPlacement == this.fullScreenAdd) {
				this.continueGameLoading();
				this.firstAddShown = true;
				LoadPlainPlacement();
				this._contentIsReady = false;
			} else if(tjPlacement == this.fullScreenAdd) {
				LoadPlainPlacement();
				this._contentIsReady = false;
		}
			TapjoyUnity.Tapjoy.GetCurrencyBalance();
}

	private void continueGameLoading() {
		// Set before the checks so the fallback coroutine skips this work. The body runs only
		// while splashScreenShowed is false, and logIn only while loginTryed is false.
		this._disableEmergencyLoad = true;
		if(!GameManager.Instance.splashScreenShowed) {
			WindowManager.Instance.hideSplashScreen();
			AudioController.Instance.playTheme();
			if(!GamingCenterManager.Instance.loginTryed) {
				GamingCenterManager.Instance.logIn();
			}
		}	
	}
}
