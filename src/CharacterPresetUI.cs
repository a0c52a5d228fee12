/*
 * Holds references to one selection entry's image, texts, mark and button, which
 * CharacterPresetCreateUI fills in after instantiating the entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterPresetUI : MonoBehaviour
{
    public Image CharacterImage;
    public TextMeshProUGUI CharacterNameText;
    public TextMeshProUGUI CharacterHealthText;
    public TextMeshProUGUI CharacterDamageText;
    public TextMeshProUGUI CharacterDescriptionText;
    public GameObject SelectMark;
    public Button SelectButton;
}
