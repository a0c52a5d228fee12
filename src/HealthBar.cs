/*
 * Shows health on a slider and as text such as 45/100.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI _healthText;

    public void SetValue(int currentHealth, int maxHealth = 100)
    {
        // The maximum is set first because the slider clamps its value to the current range.
        slider.maxValue = maxHealth;
        slider.value = currentHealth;
        _healthText.text = $"{currentHealth}/{maxHealth}";
    }
}
