using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsController : MonoBehaviour
{
	public GameObject button;
	// Use this for initialization

	void Awake ()
	{
		if (Advertisement.isSupported) {
			Advertisement.allowPrecache = true;
			
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID",true);
		} else {
			Debug.Log ("Platform not supported");
		}
	}

	// Update is called once per frame
	void Update ()
	{

		if (Advertisement.isReady ()) {
			this.button.SetActive(true);
		}
	}

	
	public void handler_showAds(){

		Debug.Log("handler show ads");
		ShowOptions options = new ShowOptions();
		options.pause = true;
		 options.resultCallback = delegate (ShowResult result) {
			// handle the outcome of the ad here.
			Debug.Log("showAdnsHndler "+result.ToString());
			return;
		};
		Advertisement.Show(null,options);
	}
}
