/*
 * Shows experience on a slider, setting the maximum first so that the value is not clamped to the
 * old range.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerExperienceUI : MonoBehaviour
{
    [SerializeField] private Slider expSlider;

    public void updateSlider(int value, int maxValue)
    {
        expSlider.maxValue = maxValue;
        expSlider.value = value;
    }
}
