/*
 * Destroys its GameObject timeToDie whole seconds after Start by using a coroutine; subclasses
 * such as DamageText inherit the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    [SerializeField] private int timeToDie;

    IEnumerator WaitToDie()
    {
        yield return new WaitForSeconds(timeToDie);
        Destroy(gameObject);
    }

    void Start()
    {
        StartCoroutine(WaitToDie());
    }
}
