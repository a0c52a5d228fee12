/*
 * Fires the Animator triggers "TakeDamage" and "Dead", which the controller must define under
 * those names.
 */
using UnityEngine;
public class CharacterAnimations : MonoBehaviour
{
    [SerializeField] private Animator animator;
    public void TakeDamage()
    {
        animator.SetTrigger("TakeDamage");
    }
    public void Deadth()
    {
        animator.SetTrigger("Dead");
    }
}
