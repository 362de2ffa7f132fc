/*
 * Persistent singleton holding six sound sources: each play method starts one of them, with theme
 * and police looping, and mute or unMute write the flag to GameManager, save it and apply it to
 * every source.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static AudioController Instance;

	public AudioSource themeSource, coinSource, collectSource, collideSource, explosionSource, policeSource;

	void Awake()
	{
		// Any later copy removes itself, so Instance stays the first one, which survives scene
		// loads.
		if(Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// Applies the saved mute flag without saving again.
		setMute(GameManager.Instance.isMute);
	}

	public void playTheme()
	{
		themeSource.loop = true;
		themeSource.Play();
	}

	public void playCoin()
	{
		coinSource.Play();
	}

	public void playCollect()
	{
		collectSource.Play();
	}

	public void playCollide()
	{
		collideSource.Play();
	}

	public void playExplosion()
	{
		explosionSource.Play();
	}

	public void playPolice()
	{
		policeSource.loop = true;
		policeSource.Play();
	}

	public void stopPolice()
	{
		policeSource.Stop();
	}

	public void mute()
	{
		GameManager.Instance.isMute = true;
		GameManager.Instance.save();
		setMute(true);
	}

	public void unMute()
	{
		GameManager.Instance.isMute = false;
		GameManager.Instance.save();
		setMute(false);
	}

	private void setMute(bool value)
	{
		foreach (AudioSource source in new AudioSource[] { themeSource, coinSource, collectSource, collideSource, explosionSource, policeSource })
		{
			source.mute = value;
		}
	}
}
