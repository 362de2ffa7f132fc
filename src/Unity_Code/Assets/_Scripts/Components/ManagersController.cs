/*
 * Sets up the game's shared managers when the scene loads. GameManager, StatisticsManager and
 * InventoryManager are initialised directly, and each prefab-backed controller is instantiated
 * only while its static Instance is still null, so reloading the scene does not create a second
 * copy.
 */
using UnityEngine;

public class ManagersController : MonoBehaviour {
	public GameObject tapjoyControllerPrefab;
	public GameObject openIABPrefab;
	public GameObject gamingCenterManager;
	public GameObject notificationManager;
	public GameObject achievementController;
	public GameObject inAppControllerPrefab;
	
	void Awake()
	{
		// GameManager is initialised before any other manager is created or touched.
		GameManager.Instance.initilaize();
		if(TapjoyController.Instance == null) {
			Object.Instantiate(tapjoyControllerPrefab);
		}
		
		if(OpenIABEventManager.Instance == null) {
			Object.Instantiate(openIABPrefab);
		}
		
		if(GamingCenterManager.Instance == null) {
			Object.Instantiate(gamingCenterManager);
		}
		
		if(AchievementController.Instance == null) {
			Object.Instantiate(achievementController);
		}
		StatisticsManager.Instance.initilaize();
		InventoryManager.Instance.initilaize();
		
		if(NotificationManager.Instance == null) {
			Instantiate(notificationManager);
		}
		
		if(InAppController.Instance == null) {
			Instantiate(inAppControllerPrefab);
		}
	}

}
