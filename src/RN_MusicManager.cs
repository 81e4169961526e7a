using UnityEngine;

/// <summary>
/// Plays random clips one after another while enabled, and saves the player's choice, made through
/// SetMusicAvailability, in PlayerPrefs key "Music" as 1 or 0.
/// </summary>
public class RN_MusicManager : MonoBehaviour
{
	public AudioClip[] acMusic;
	
	public bool bEnabled = true;
	
	/* Enable the background music */
	public void Enable()
	{
		gameObject.SetActive(true);
		StartRandomMusic();
		
		bEnabled = true;
	}
	
	/* Disable the background music */
	public void Disable()
	{
		// Deactivating the object also stops Update, so no new clip starts while music is off.
		gameObject.SetActive(false);
		
		bEnabled = false;
		audio.Pause();
	}
	
	public bool IsMusicEnabled()
	{
		return bEnabled;
	}
	
	/* Set music availability */
	public void SetMusicAvailability(bool _bEnabled)
	{
		PlayerPrefs.SetInt("Music", _bEnabled ? 1 : 0);
		if (_bEnabled)
			Enable();
		else
			Disable();
	}
	
	private void StartRandomMusic()
	{
		// The upper bound of the int Random.Range is exclusive, so every index is valid as long as
		// acMusic is not empty.
		audio.clip = acMusic[Random.Range(0, acMusic.Length)];
		
		audio.Play();
	}
	
	void Start()
	{
		// With no saved value, music defaults to on.
		bEnabled = PlayerPrefs.GetInt("Music", 1) == 1;
		SetMusicAvailability(bEnabled);
	}

	void Update()
	{
		if (!bEnabled)
			return;
		// When a clip ends, the next one is drawn at random, so the same clip can play twice in a
		// row.
		if (!audio.isPlaying)
			StartRandomMusic();
	}
}
