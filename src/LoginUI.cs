using UnityEngine;

/// <summary>
/// Account login panel of the login scene (GameMenuUI.loginUIPrefab): logs in with the typed id and password;
/// the result goes to target's OnLogin(EventReceiver), as the device login's does.
/// </summary>
public class LoginUI : MonoBehaviour
{
    public GameObject target;
    public UIInput idInput;
    public UIInput passwordInput;

    void OnLoginClick()
    {
        string id = idInput.text;
        string password = passwordInput.text;
        if (string.IsNullOrEmpty(id))
        {
            Log_QL.Error("id is null");
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            Log_QL.Error("Password is null");
            return;
        }
        GameManager.instance.Login(id, password, new EventReceiver(target, "OnLogin"));
        Destroy(gameObject);
    }

    void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
