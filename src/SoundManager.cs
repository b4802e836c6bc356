/*
 * Switches the background music between the menu source and the day or night game source, which
 * isDay chooses. isGameBackgroundPlaying remembers whether game music is on, so IsDay can swap day
 * and night mid-game without touching the menu music. Music volume and mute go to all three
 * sources alike, while the sound-effect volume is passed to the scene's PlayerSoundPlayer.
 */
using UnityEngine;
using IXTADOR.Player;

public class SoundManager : MonoBehaviour
{
    public AudioSource menuBackgroundSource;
    public AudioSource dayBackgroundSource;
    public AudioSource nightBackgroundSource;

    /// <summary>
    /// Starts true, so game music begins with the day source until IsDay is set.
    /// </summary>
    private bool isDay = true;
    private bool isGameBackgroundPlaying;

    public void Init(float sfxVolume, float musicVolume)
    {
        ChangeSfxVolume(sfxVolume);
        ChangeBackgroundVolume(musicVolume);
    }

    public void PlayMenuBackgroundSound()
    {
        isGameBackgroundPlaying = false;
        dayBackgroundSource.Stop();
        nightBackgroundSource.Stop();
        menuBackgroundSource.Play();
    }

    public void PlayGameBackgroundSound()
    {
        isGameBackgroundPlaying = true;
        menuBackgroundSource.Stop();
        if (isDay)
        {
            nightBackgroundSource.Stop();
            dayBackgroundSource.Play();
        }
        else
        {
            dayBackgroundSource.Stop();
            nightBackgroundSource.Play();
        }
    }

    public void ChangeBackgroundVolume(float volume)
    {
        menuBackgroundSource.volume = volume;
        dayBackgroundSource.volume = volume;
        nightBackgroundSource.volume = volume;
    }

    /// <summary>
    /// The only caller of the player's AdjustVolume; with no player in the scene nothing changes.
    /// </summary>
    public void ChangeSfxVolume(float volume)
    {
        PlayerSoundPlayer soundPlayer = FindObjectOfType<PlayerSoundPlayer>();
        if (soundPlayer != null)
        {
            soundPlayer.AdjustVolume(volume);
        }
    }

    public void MuteBackgroundSources(bool mute)
    {
        menuBackgroundSource.mute = mute;
        dayBackgroundSource.mute = mute;
        nightBackgroundSource.mute = mute;
    }

    /// <summary>
    /// Setting it while the game background plays switches to the day or night one.
    /// </summary>
    public bool IsDay
    {
        get
        {
            return isDay;
        }
        set
        {
            isDay = value;
            if (isGameBackgroundPlaying)
            {
                // Play restarts a source that is already playing, so setting the same value again
                // restarts the current music.
                PlayGameBackgroundSound();
            }
        }
    }
}
