/*
 * Singleton playing sound effects through one AudioSource; PlayOneShot lets clips overlap without
 * changing the source's own clip.
 */
using UnityEngine;
public class SFXAudioManager : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    public static SFXAudioManager instance;
    private void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Only the duplicate component is removed.
            Destroy(this);
        }
    }
    public void PlaySound(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
