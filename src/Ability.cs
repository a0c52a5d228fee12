/*
 * Serializable attack data; Execute damages the target by baseDamage times multiplier, rounded to
 * the nearest whole number.
 */
using UnityEngine;

[System.Serializable]
public class Ability
{
    public string abilityName;  
    public int manaCost;        
    public int baseDamage;      
    public float multiplier;    

    public void Execute(CharacterBase caster, CharacterBase target)
    {
        target.TakeDamage(Mathf.RoundToInt(baseDamage * multiplier));
    }
}
