/*
 * Singleton that spawns a text prefab under UITransform for each battle message.
 */
using TMPro;
using UnityEngine;

public class NotificationUI : MonoBehaviour
{
    public static NotificationUI Instance;

    [SerializeField] private GameObject TextPrefab;
    [SerializeField] private Transform UITransform;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
            return;
        }
        // Later copies remove only this component and leave their GameObject in place.
        Destroy(this);
    }

    public void CreateNotificationText(string text)
    {
        TextMeshProUGUI notificationText = Instantiate(TextPrefab, UITransform).GetComponent<TextMeshProUGUI>();
        notificationText.text = text;
    }
}
