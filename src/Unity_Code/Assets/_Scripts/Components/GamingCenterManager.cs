/*
 * Persistent singleton over Google Play Games: logIn marks loginTryed, activates the platform and
 * authenticates, copying the avatar URL into GameManager on success; the other methods report a
 * score or an achievement or show the leaderboard.
 */
using UnityEngine;
using GooglePlayGames;

public class GamingCenterManager : MonoBehaviour {
	public const string LEADERBOARD_ID = "leaderboard_high_score";
	
	public static GamingCenterManager Instance;
	[HideInInspector]
	public bool loginTryed;
	
	void Awake()
	{
		if(Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public void logIn()
	{
		loginTryed = true;
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.localUser.Authenticate(handler_authenticated);
	}
	
	void handler_authenticated(bool success)
	{
		if(success) {
			GameManager.Instance.avatarUrl = PlayGamesPlatform.Instance.localUser.AvatarURL;
		}
	}
	
	public void includeScore(int score)
	{
		PlayGamesPlatform.Instance.ReportScore(score, LEADERBOARD_ID, null);
	}
	
	public void showBoard()
	{
		// Without a signed-in player it loads the Board scene instead of the native leaderboard.
		if(PlayGamesPlatform.Instance.localUser.authenticated) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
		} else {
			Application.LoadLevel("Board");
		}
	}
	
	public void reportAchievement(string id, System.Action<bool> callback)
	{
		// Progress 100.0 unlocks the achievement at once.
		PlayGamesPlatform.Instance.ReportProgress(id, 100.0, callback);
	}
}
