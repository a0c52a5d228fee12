/*
 * Enemy fighter with the base behavior plus a public Damaged flag.
 */
using UnityEngine;

public class EnemyController : CharacterBase
{
    public bool Damaged;
}
