/*
 * Plays clips from acSounds, picked by the index constants below, on this object's AudioSource, on
 * another object's, or on the main camera's. The on/off setting is stored in PlayerPrefs under
 * "Sound" and read back in Start. While sound is disabled the play methods return early.
 */
using UnityEngine;

public class RN_SoundManager : MonoBehaviour 
{
    /// <summary>
    /// Indexed by the constants below, so clip order in the inspector has to follow them.
    /// </summary>
    public AudioClip[]      acSounds;
    public bool             bEnabled = true;

    public const int ATTACK                 = 0;
    public const int DING                   = 1;
    public const int ROBOTIC_DING           = 2;
    public const int ROBOTIC_EXPLOSION      = 3;
    public const int PISTOL_COCK            = 4;
    public const int AUTOMATIC_GUN          = 5;
    public const int METAL_HIT_1            = 6;
    public const int METAL_HIT_2            = 7;
    public const int METAL_HIT_3            = 8;
    public const int EXPLOSION_1            = 9;
    public const int EXPLOSION_2            = 10;
    public const int EXPLOSION_3            = 11;
    public const int EXPLOSION_4            = 12;
    public const int EXPLOSION_5            = 13;
    public const int EXPLOSION_6            = 14;
    public const int ROCKET_ON_AIR          = 15;
    public const int ROBOT_1                = 16;
    public const int ROBOT_2                = 17;
    public const int ROBOT_3                = 18;
    public const int ROBOT_4                = 19;
    public const int ROBOT_5                = 20;
    public const int ROBOT_6                = 21;
    public const int ROBOT_7                = 22;
    public const int ROBOT_8                = 23;
    public const int ROBOT_IDLE_1           = 24;
    public const int ROBOT_IDLE_2           = 25;
    public const int DEFEAT                 = 26;
    public const int VICTORY                = 27;
    public const int ACCESS_DENIED          = 28;
    public const int CAPTURED               = 29;
    public const int DING2                  = 30;
    public const int TANK_PALETTE           = 31;

    /// <summary>
    /// Stops the other source only if it holds one of the two idle clips, leaving any other clip
    /// playing; it runs even while sound is disabled.
    /// </summary>
    public void StopIdleSound(GameObject otherObject)
    {
        if (otherObject.audio.clip == acSounds[ROBOT_IDLE_1] ||
            otherObject.audio.clip == acSounds[ROBOT_IDLE_2])
        {
            otherObject.audio.Stop();
        }
    }
    public void PlayRandomExplosion(GameObject otherObject = null)
    {
        if (!bEnabled)
        {
            return;
        }

        if (otherObject == null)
        {
            otherObject = gameObject;
        }
        // The integer Random.Range excludes its upper bound, so this picks 9 to 14, EXPLOSION_1 to
        // EXPLOSION_6, never ROCKET_ON_AIR.
        PlaySoundExternalAudioSource(Random.Range(EXPLOSION_1, ROCKET_ON_AIR), otherObject);
    }

    public void PlaySecondarySound(int id)
    {
        // Plays on the main camera's object rather than this manager's own source; the enabled
        // check happens in the called method.
        PlaySoundExternalAudioSource(id, Camera.main.camera.gameObject);
    }


    public void PlaySound(int id)
    {
        if (!bEnabled)
        {
            return;
        }
        audio.clip = acSounds[id];
        audio.Play();
    }

    public void PlaySoundExternalAudioSource(int id, GameObject otherObject)
    {
        if(!bEnabled)
        {
            return;
        }

        // Assigning the clip replaces whatever that source was playing.
        otherObject.audio.clip = acSounds[id];
        otherObject.audio.enabled = true;
        otherObject.audio.playOnAwake = true;
        otherObject.audio.Play();
    }

    public void Enable()
    {
        bEnabled = true;
        PlayerPrefs.SetInt("Sound", 1);
        // This confirmation ding also plays from Start whenever the stored setting is on.
        PlaySound(DING);
    }
    
    public void Disable()
    {
        // Only this object's source is stopped; clips already playing on other objects keep going.
        audio.Stop();
        PlayerPrefs.SetInt("Sound", 0);
        bEnabled = false;
    }
    
    public void SetSoundAvailability(bool _bEnabled)
    {
        if (_bEnabled)
        {
            Enable();
        }
        else
        {
            Disable();
        }
    }

    public bool IsSoundEnabled()
    {
        return bEnabled;
    }

	// Use this for initialization
	void Start () 
    {
        // A missing key defaults to 1, so sound starts on at first run.
        bEnabled = (PlayerPrefs.GetInt("Sound", 1) == 1);
        SetSoundAvailability(bEnabled);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
