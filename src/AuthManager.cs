/*
 * Singleton that ties the auth parts together. Start validates a token already stored in
 * PlayerPrefs, a successful login connects the UserStatus on the token's object, and Logout
 * disconnects that socket before asking the server to end the session.
 */
using UnityEngine;
public class AuthManager : MonoBehaviour
{
    public static AuthManager instance;

    [SerializeField] private AuthValidate validation;
    [SerializeField] private AuthLogin login;
    [SerializeField] private AuthToken token;
    [SerializeField] private AuthLogout logout;

    public AuthToken Token => token;
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
        // Replaces the Inspector reference with the AuthToken singleton.
        token = AuthToken.instance;
        if (PlayerPrefs.HasKey("auth_token"))
        {
            validation.ValidateToken(token.GetToken());
        }
    }
    public void Login(string username, string password)
    {
        login.Login(username, password);
    }
    public void OnLoginSuccess()
    {
        token.GetComponent<UserStatus>().ConnectToServer();
    }
    public void Logout()
    {
        token.GetComponent<UserStatus>().DisconnectFromServer();
        logout.Logout(token);
    }

}
