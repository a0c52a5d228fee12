/*
 * Character whose damage is multiplied on every turnsToMultiplierDamage-th calculation.
 */
using TMPro;
using UnityEngine;

public class DoubleDamageCharacter : CharacterBase
{
    [SerializeField] private float damageMultiplier = 1.5f;
    [SerializeField] private int turnsToMultiplierDamage = 3;
    private int currentTurnsToMultiplierDamage;
   

    public override int CalculateDamage()
    {
        currentTurnsToMultiplierDamage++;
        if (currentTurnsToMultiplierDamage >= turnsToMultiplierDamage)
        {
            currentTurnsToMultiplierDamage = 0;
            // With the defaults, every third attack turns 20 into 30; RoundToInt rounds halves to
            // even, so 15 gives 22.
            return Mathf.RoundToInt(base.CalculateDamage() * damageMultiplier);
        }
        return base.CalculateDamage();
    }
}
