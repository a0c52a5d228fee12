/*
 * Singleton that spawns a number text at a world position, used for both damage and healing.
 */
using TMPro;
using UnityEngine;

public class UITextManager : MonoBehaviour
{
    [SerializeField] private GameObject TextPrefab;
    [SerializeField] private Transform UITransform;

    public static UITextManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            return;
        }
        Destroy(this);
    }

    public void CreateDamageText(Vector3 position, int damage)
    {
        GameObject damageTextObject = Instantiate(TextPrefab, UITransform);
        damageTextObject.transform.position = position;
        TextMeshProUGUI damageText = damageTextObject.GetComponent<TextMeshProUGUI>();
        // Signed values show as they are: TakeDamage passes -20, which shows as "-20", and healing
        // passes 5, which shows as "5".
        damageText.text = damage.ToString();
    }
}
