/*
 * Asset listing the character prefabs; GetCharacters returns the stored array itself, which
 * spawners index into.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Database", menuName = "Grammar Arena/characterDatabase")]
public class CharacterDatabase : ScriptableObject
{
    [SerializeField] private GameObject[] Characters;

    public GameObject[] GetCharacters() => Characters;
}
