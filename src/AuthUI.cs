/*
 * Singleton driving the login panel and the user badge. DisplayUserData shows the name, swaps the
 * login and logout buttons, clears the inputs and starts an avatar download. DownloadImage swaps
 * in the new texture, and CalculateCoverUV crops it to fill the RawImage without stretching.
 * UpdateLogoutUI undoes the badge, and SubmitUserData hands the typed fields to AuthManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;

public class AuthUI : MonoBehaviour
{
    public static AuthUI instance;

    [SerializeField] private AuthManager authManager;

    private const string avatarURL = "portal.example/avatar/";

    [SerializeField] private RawImage avatarImage;
    [SerializeField] private TextMeshProUGUI usernameText;
    [SerializeField] private TMP_InputField usernameInput;
    [SerializeField] private TMP_InputField passwordInput;
    [SerializeField] private GameObject loginButton;
    [SerializeField] private GameObject logoutButton;
    [SerializeField] private GameObject LoginPanelObject;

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
    }
    public void DisplayUserData(string avatar, string username)
    {
        // The download finishes later, so the name and buttons change before the picture appears.
        StartCoroutine(DownloadImage(avatarURL + avatar));
        usernameText.text = username;

        logoutButton.SetActive(true);
        loginButton.SetActive(false);

        usernameInput.text = string.Empty;
        passwordInput.text = string.Empty;
    }
    public void UpdateLogoutUI()
    {
        // Destroys the avatar and drops the reference so no picture of the previous user remains.
        Destroy(avatarImage.texture);
        avatarImage.texture = null;
        usernameText.text = "Login to load avatar";

        logoutButton.SetActive(false);
        loginButton.SetActive(true);
    }
    IEnumerator DownloadImage(string imageUrl)
    {
        using UnityWebRequest request = UnityWebRequestTexture.GetTexture(imageUrl);
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError ||
            request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.LogError("Ошибка загрузки: " + request.error);
        }
        else
        {
            Texture2D texture = DownloadHandlerTexture.GetContent(request);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            // The previous texture is freed before the new one is assigned, so repeated logins do
            // not keep old avatars in memory.
            Destroy(avatarImage.texture);
            avatarImage.texture = texture;

            // The crop depends on the texture's aspect ratio, so it is recomputed for each new
            // image.
            CalculateCoverUV();
        }
    }
    void CalculateCoverUV()
    {
        if (avatarImage.texture == null)
            return;

        float textureAspect = (float)avatarImage.texture.width / (float)avatarImage.texture.height;
        RectTransform rt = avatarImage.GetComponent<RectTransform>();
        float componentAspect = rt.rect.width / rt.rect.height;

        float scale;
        float offsetX = 0f, offsetY = 0f;

        // Equal aspects fall to the else branch, where both offsets come out zero and the full
        // texture shows.
        if (textureAspect > componentAspect)
        {
            // Текстура шире – обрезаем по ширине
            scale = rt.rect.height / avatarImage.texture.height;
            float scaledTextureWidth = avatarImage.texture.width * scale;
            // Example: a 200x100 texture in a 100x100 rect gives scale 1, a scaled width of 200
            // and offsetX (200-100)/400 = 0.25.
            offsetX = (scaledTextureWidth - rt.rect.width) / (2f * scaledTextureWidth);
        }
        else
        {
            // Текстура выше – обрезаем по высоте
            scale = rt.rect.width / avatarImage.texture.width;
            float scaledTextureHeight = avatarImage.texture.height * scale;
            offsetY = (scaledTextureHeight - rt.rect.height) / (2f * scaledTextureHeight);
        }

        // The rect is in normalized texture space; the 0.25 from above yields (0.25, 0, 0.5, 1),
        // the centered middle half of the width.
        avatarImage.uvRect = new Rect(offsetX, offsetY, 1f - 2f * offsetX, 1f - 2f * offsetY);
    }

    public void ShowLoginPanel()
    {
        LoginPanelObject.SetActive(true);
    }

    public void SubmitUserData()
    {
        // The inputs are read as typed; they are cleared only once a login succeeds, in
        // DisplayUserData.
        authManager.Login(usernameInput.text, passwordInput.text);
    }
}
