using GameNetwork;
using GameNetwork.Login;
using UnityEngine;

/// <summary>
/// The sign-up page (prefab Prefabs/UI/signinPage, opened by OtherGUI.ToSigninPage): makes an account with the typed
/// id and password on the login server (Server.Signin: CMSignin, SMSignin); the player logs in with it from the
/// login scene.
/// </summary>
public class SigninPage : Page
{
    public UIInput idInput;
    public UIInput passwordInput;

    void Awake()
    {
        leftFunc = "ToOtherPage";
    }

    void OnSigninClick()
    {
        if (string.IsNullOrEmpty(idInput.text) || string.IsNullOrEmpty(passwordInput.text))
        {
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_INPUT_CORRECT_ID_OR_PASSWORD, null);
            return;
        }
        Server.instance.Signin(idInput.text, passwordInput.text, new EventReceiver(gameObject, "OnSignin"));
    }

    void OnSignin(EventReceiver r)
    {
        SMSignin m = r.message as SMSignin;
        if (m == null)
        {
            GameGUI.ShowMessageDialog(StringResource.MSG_COMMUNICATION_ERROR, null);
        }
        else if (m.errCode == SMSignin.ERR_OK)
        {
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_SIGNIN_OK, null);
        }
        else if (m.errCode == SMSignin.ERR_ACCOUNT_ALREADY_EXIST)
        {
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_ACCOUNT_ALREADY_EXIST, null);
        }
        else
        {
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_INPUT_CORRECT_ID_OR_PASSWORD, null);
        }
    }
}
