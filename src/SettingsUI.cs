/*
 * Links the settings screen to saved data and the game. A slider move saves the volume and then
 * raises OnSfxChanged or OnMusicChanged with the slider's value. The quality buttons save the
 * level and then apply it through GameController. Slider moves are saved only after Init has
 * hooked the listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : MonoBehaviour
{
    public event Action<float> OnSfxChanged;
    public event Action<float> OnMusicChanged;

    public Slider sfxSlider;
    public Slider musicSlider;

    /// <summary>
    /// The saved volumes are put in the sliders before their listeners are hooked, so loading
    /// neither saves nor raises the events.
    /// </summary>
    public void Init()
    {
        sfxSlider.value = MyDataController.GetSfxVolume();
        musicSlider.value = MyDataController.GetMusicVolume();
        sfxSlider.onValueChanged.AddListener(OnSfxSliderChanged);
        musicSlider.onValueChanged.AddListener(OnMusicSliderChanged);
    }

    /// <summary>
    /// Reads the slider, not storage. After Init they agree only to the stored whole percent: a
    /// slider at 0.756 is saved as 0.76.
    /// </summary>
    public float GetSfxVolume()
    {
        return sfxSlider.value;
    }

    public float GetMusicVolume()
    {
        return musicSlider.value;
    }

    public void SetHighQuality()
    {
        SelectQuality(QualityLevel.kHigh);
    }

    public void SetMediumQuality()
    {
        SelectQuality(QualityLevel.kMedium);
    }

    public void SetLowQuality()
    {
        SelectQuality(QualityLevel.kLow);
    }

    private void SelectQuality(QualityLevel quality)
    {
        // Saving comes first and applying second; the saved level is what GetCurrentQuality
        // returns on the next run.
        MyDataController.SetCurrentQuality(quality);
        GameController.SharedController().ChangeQuality(quality);
    }

    private void OnSfxSliderChanged(float val)
    {
        // The value is saved before the event is raised, so a handler that reads MyDataController
        // already sees it.
        MyDataController.SetSfxVolume(val);
        if (OnSfxChanged != null)
        {
            OnSfxChanged(val);
        }
    }

    private void OnMusicSliderChanged(float val)
    {
        MyDataController.SetMusicVolume(val);
        if (OnMusicChanged != null)
        {
            OnMusicChanged(val);
        }
    }
}
