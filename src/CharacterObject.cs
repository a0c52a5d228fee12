/*
 * Stores one death callback, each SetOnDead replacing the last, and runs it when InvokeDeadthEvent
 * is called.
 */
using System;
using UnityEngine;

public class CharacterObject : MonoBehaviour
{
   [SerializeField] private Action OnDead;

    public void SetOnDead(Action ondead)
    {
        OnDead = ondead;
    }

    public void InvokeDeadthEvent()
    {
        OnDead?.Invoke();
    }
}
