/*
 * Creates the battle characters from the database. StartBattle spawns the player's saved choice,
 * defaulting to index 0, and then a random enemy, each placed under its CharacterManager slot.
 */
using UnityEngine;

public class CharacterSpawner : MonoBehaviour
{
    [SerializeField] private CharacterManager player;
    [SerializeField] private CharacterManager enemy;

    [SerializeField] private CharacterDatabase Database;

    public void SpawnEnemy()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length minus 1
        // can be picked.
        int selectedCharacter = Random.Range(0, Database.GetCharacters().Length);

        Spawn(selectedCharacter, enemy);
    }

    public void SpawnPlayer()
    {
        int selectedCharacter = 0;
        if (PlayerPrefs.HasKey("Selected_Character"))
        {
            selectedCharacter = PlayerPrefs.GetInt("Selected_Character");
        }

        Spawn(selectedCharacter, player);     
    }

    private void Spawn(int selectedCharacter, CharacterManager character)
    {
        GameObject newCharacter = Instantiate(Database.GetCharacters()[selectedCharacter], character.transform);
        newCharacter.transform.position = character.transform.position;
        character.SetNewCharacter(newCharacter.GetComponent<CharacterBase>());

        // Each new character starts with its slot's Damaged flag cleared.
        character.Damaged = false;
    }

    public void StartBattle()
    {
        SpawnPlayer();
        SpawnEnemy();
    }
}
