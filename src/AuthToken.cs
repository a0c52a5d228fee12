/*
 * Singleton holding the session token. GetToken reloads it from the "auth_token" PlayerPrefs key
 * whenever that key exists, so storage wins over the cache, and DeleteToken only empties the
 * cache.
 */
using UnityEngine;
public class AuthToken : MonoBehaviour
{
    public static AuthToken instance;
    private string _authToken;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Removes the whole duplicate object, not just this component.
            Destroy(gameObject);
        }

        if (PlayerPrefs.HasKey("auth_token"))
        {
            _authToken = PlayerPrefs.GetString("auth_token");
        }
    }
    public string GetToken()
    {
        if (PlayerPrefs.HasKey("auth_token"))
        {
            _authToken = PlayerPrefs.GetString("auth_token");
        }
        return _authToken;
    }
    public void DeleteToken()
    {
        _authToken = string.Empty;
    }
}
