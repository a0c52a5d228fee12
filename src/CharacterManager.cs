/*
 * Holds the character that currently fills a battle slot; SetNewCharacter is virtual so that the
 * player side can also wire UI events.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    [SerializeField]
     private CharacterBase selectedCharacter;
    public bool Damaged;

    public CharacterBase SelectedCharacter => selectedCharacter;

    public virtual void SetNewCharacter(CharacterBase character)
    {
        selectedCharacter = character;
    }
   
}
