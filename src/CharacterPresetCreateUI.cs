/*
 * Builds the character selection list from the database. UpdatePresets destroys the current
 * entries, lists the saved choice first and then every other character in database order. Each
 * entry's button saves its index to PlayerPrefs and rebuilds the list so that the mark moves. The
 * saved index falls back to 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterPresetCreateUI : MonoBehaviour
{
    [SerializeField] private CharacterDatabase characterDatabase;
    [SerializeField] private GameObject presetPrefab;
    [SerializeField] private Transform presetParent;
    public void UpdatePresets()
    {
        ClearPresets();

        int selectedCharacter = 0;
        if (PlayerPrefs.HasKey("Selected_Character"))
        {
            selectedCharacter = PlayerPrefs.GetInt("Selected_Character");
        }
        
        // With four characters and index 2 saved, entries appear in the order 2, 0, 1, 3.
        CreatePreset(characterDatabase.GetCharacters()[selectedCharacter].GetComponent<CharacterBase>(), selectedCharacter);

        for (int i = 0; i < characterDatabase.GetCharacters().Length; i++)
        {
            if (i != selectedCharacter)
            {
                CreatePreset(characterDatabase.GetCharacters()[i].GetComponent<CharacterBase>(), i);
            }
        }
    }
    private void CreatePreset(CharacterBase characterBase, int index)
    {
        CharacterPresetUI characterPresetUI = Instantiate(presetPrefab, presetParent).GetComponent<CharacterPresetUI>();
        characterPresetUI.CharacterImage.sprite = characterBase.SpriteRenderer.sprite;
        characterPresetUI.CharacterNameText.text = characterBase.CharacterName;
        characterPresetUI.CharacterHealthText.text = characterBase.MaxHealth.ToString();
        characterPresetUI.CharacterDamageText.text = characterBase.BaseDamage.ToString();
        characterPresetUI.CharacterDescriptionText.text = characterBase.CharacterDescription.ToString();

        if (PlayerPrefs.HasKey("Selected_Character"))
        {
            // The mark needs a stored key, so before any choice is saved the first entry shows no
            // mark even though it is the default.
            if (index == PlayerPrefs.GetInt("Selected_Character"))
            {
                characterPresetUI.SelectMark.SetActive(true);
            }
        }

        characterPresetUI.SelectButton.onClick.AddListener(() =>
        {
            SelectCharacter(index);
            UpdatePresets();
        });
    }

    private void ClearPresets()
    {
        for (int i = 0; i < presetParent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays constant, the loop
            // reaches each old entry, and rebuilding from inside a click works.
            Destroy(presetParent.GetChild(i).gameObject);
        }
    }

    private void SelectCharacter(int index)
    {
        PlayerPrefs.SetInt("Selected_Character", index);
    }
}
