/*
 * Base fighter that holds health, damage, level and experience, takes hits, levels up and plays
 * hurt and death effects. ExecuteAttack drives a turn: it gets the damage from CalculateDamage,
 * which subclasses override, and makes the target run TakeDamage. It then adds that damage as
 * experience, may call LevelUp, and raises OnExpEarned and OnDamageDeal. PlayDamageAnimation and
 * Death use components cached in Start. Death hands a callback to the CharacterObject on the first
 * child, and that callback destroys this character.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterAnimations))]
public class CharacterBase : MonoBehaviour
{
    [Header("Base Stats")]
    [SerializeField] private string characterName;
    [Multiline(5)][SerializeField] private string characterDescription;
    [SerializeField] protected int maxHealth = 100;
    protected int currentHealth;
    [SerializeField] protected int baseDamage = 20;
    protected int currentLevel;
    protected int currentExp;
    protected int needExp = 100;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private CharacterAnimations animations;
    private CharacterObject CharacterObject;

    [Header("Audio")]
    [SerializeField] private AudioClip HurtAudio;

    public Action<int> OnDamageDeal;
    public Action OnExpEarned;

    //properties
    public bool IsAlive => currentHealth > 0;
    public int Level => currentLevel;
    public string CharacterName => characterName;
    public string CharacterDescription => characterDescription;
    public SpriteRenderer SpriteRenderer => spriteRenderer; 
    public int BaseDamage => baseDamage;
    public int MaxHealth => maxHealth;
    public int CurrentExp => currentExp;
    public int NeedExp => needExp;
    //protected methods
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    protected virtual void Awake()
    {
        // Health starts full, and LevelUp later raises both values together.
        currentHealth = maxHealth;
    }
    public int CurrentHealth => currentHealth;
    private void Start()
    {
        animations = GetComponent<CharacterAnimations>();
        // Assumes the first child carries the CharacterObject that Death registers its callback
        // on.
        CharacterObject = transform.GetChild(0).GetComponent<CharacterObject>();
    }
    public virtual void TakeDamage(int amount)
    {
        // Health is clamped at zero, so any overkill leaves IsAlive false, and the floating text
        // shows the hit as a negative number.
        currentHealth = Mathf.Max(0, currentHealth - amount);
        Debug.Log($"{CharacterName} took {amount} damage!");
        UITextManager.Instance.CreateDamageText(transform.position, -amount);
        SFXAudioManager.instance.PlaySound(HurtAudio);
    }
    public virtual void ExecuteAttack(CharacterBase target)
    {
        int damage = CalculateDamage();
        target.TakeDamage(damage);
        Debug.Log($"{CharacterName} attacked {target.CharacterName} for {damage} damage!");
        // Experience gained equals damage dealt, and the events fire after LevelUp, so listeners
        // see the values after any reset.
        currentExp += damage;
        if (currentExp >= needExp)
        {
            LevelUp();
        }
        OnExpEarned?.Invoke();
        OnDamageDeal?.Invoke(damage);
        NotificationUI.Instance.CreateNotificationText($"{CharacterName} attacked {target.CharacterName} for {damage} damage!");
    }

    public virtual int CalculateDamage()
    {
        return baseDamage;
    }
    public virtual void LevelUp()
    {
        currentLevel++;
        // The casts truncate: from the defaults, 100 health becomes 120, 20 damage becomes 22 and
        // 100 needed experience becomes 150; surplus experience is dropped and health refills.
        maxHealth = (int)(maxHealth * 1.2f);
        baseDamage = (int)(baseDamage * 1.1f);
        needExp = (int)(needExp * 1.5f);
        currentExp = 0;
        currentHealth = maxHealth;
    }
    public virtual IEnumerator PlayDamageAnimation()
    {
        animations.TakeDamage();
        Vector3 originalScale = transform.localScale;
        // Enlarges the character by 20 percent for 0.1 seconds as a hit flash.
        transform.localScale = originalScale * 1.2f;
        yield return new WaitForSeconds(0.1f);
        transform.localScale = originalScale;
    }

    public virtual void Death(Action onDead)
    {
        animations.Deadth();
        CharacterObject.SetOnDead(() =>
        {
            onDead();
            Destroy(gameObject);
        });
    }

    public void FlipSprite()
    {
        // Sets the flag rather than toggling it, so repeated calls keep the sprite facing the same
        // way.
        spriteRenderer.flipX = true;
    }
}
