/*
 * Player slot that, for each new character, flips its sprite, turns dealt damage into score, and
 * refreshes the experience bar after each attack.
 */
using UnityEngine;

public class PlayerController : CharacterManager
{
    [SerializeField] private Score score;
    [SerializeField] private PlayerExperienceUI expUI;
    public override void SetNewCharacter(CharacterBase character)
    {
        base.SetNewCharacter(character);
        character.FlipSprite();
        character.OnDamageDeal += score.AddScore;
        character.OnExpEarned += UpdateExpUI;
    }
    public void UpdateExpUI()
    {
        expUI.updateSlider(SelectedCharacter.CurrentExp, SelectedCharacter.NeedExp);
    }
}
