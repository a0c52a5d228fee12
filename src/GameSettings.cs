/*
 * Applies the volume and quality options, saves them to PlayerPrefs, and restores the saved values
 * into the controls at Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour
{
    [SerializeField] private Slider volumeSlider;
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private TMP_Dropdown qualityDropdown;

    public void OnVolumeChange()
    {
        // The mixer receives the slider value shifted down by 90, so 80 becomes -10; the unshifted
        // value is what gets saved.
        audioMixer.SetFloat("volume", volumeSlider.value - 90);
        PlayerPrefs.SetFloat("volume", volumeSlider.value);
    }

    public void OnQualityChange()
    {
        // Dropdown entry 0 selects quality level 2 and entry 1 selects level 0; other entries
        // change nothing but are still saved.
        if (qualityDropdown.value == 0)
        {
            QualitySettings.SetQualityLevel(2, false);
        }
        else if (qualityDropdown.value == 1)
        {
            QualitySettings.SetQualityLevel(0, false);
        }

        PlayerPrefs.SetInt("Quality", qualityDropdown.value);
    }
    void Start()
    {
        if (PlayerPrefs.HasKey("volume") && volumeSlider != null)
        {
            volumeSlider.value = PlayerPrefs.GetFloat("volume");
        }
        if (PlayerPrefs.HasKey("Quality") && volumeSlider != null)
        {
            qualityDropdown.value = PlayerPrefs.GetInt("Quality");
        }
    }
}
