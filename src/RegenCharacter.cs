/*
 * Character that heals itself after every turnsToRegenerate-th attack it makes.
 */
using UnityEngine;

public class RegenCharacter : CharacterBase
{
    [SerializeField] private int regenerationAmount = 5;
    [SerializeField] private int turnsToRegenerate = 1;
    private int currentTurnsToRegenerate;

    public override void ExecuteAttack(CharacterBase target)
    {
        base.ExecuteAttack(target);
        currentTurnsToRegenerate++;
        if (currentTurnsToRegenerate >= turnsToRegenerate)
        {
            currentTurnsToRegenerate = 0;
            RegenerateHealth();
        }
    }
    public virtual void RegenerateHealth()
    {
        currentHealth += regenerationAmount;
        if (currentHealth > maxHealth)
        {
            // Healing stops at maxHealth, yet the text still shows the full amount: at 98 of 100
            // with a regeneration of 5, health becomes 100 and the text shows 5.
            currentHealth = maxHealth;
        }
        UITextManager.Instance.CreateDamageText(transform.position, regenerationAmount);
    }
}
