/*
 * Floating number that drifts by moveVector times speed on each physics step and, through
 * DestroyObject, removes itself after its delay.
 */
using TMPro;
using UnityEngine;

public class DamageText : DestroyObject
{
    [SerializeField] private Vector3 moveVector;
    [SerializeField] private float speed;

    private void FixedUpdate()
    {
        transform.position = Vector3.Lerp(transform.position, transform.position + moveVector, speed);
    }
}
