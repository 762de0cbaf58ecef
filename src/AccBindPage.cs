using GameNetwork;
using GameNetwork.Login;
using LordeVia.SDK;
using UnityEngine;

/// <summary>
/// The account binding page (prefab Prefabs/UI/accBindPage, opened by OtherGUI.ToAccBindPage): the third party's
/// sign-in service answers the account id of the typed SNS+ id and password, and Server.BindByThirdParty
/// (CMThirdPartyBindRequest, SMThirdPartyBindResponse) binds that account to the logged-in one on the login server.
/// </summary>
public class AccBindPage : Page
{
    public UIInput idInput;
    public UIInput passwordInput;

    void Awake()
    {
        leftFunc = "ToOtherPage";
    }

    void OnBindClick()
    {
        long accid = ThirdPartySignIn.SignIn(idInput.text, passwordInput.text);
        if (accid == 0)
        {
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_INPUT_CORRECT_ID_OR_PASSWORD, null);
            return;
        }
        Server.instance.BindByThirdParty(idInput.text, passwordInput.text, accid, (int)ACCOUNT_TYPE.SNSPLUS, new EventReceiver(gameObject, "OnBind"));
    }

    void OnBind(EventReceiver r)
    {
        SMThirdPartyBindResponse m = r.message as SMThirdPartyBindResponse;
        GameGUI.ShowMessageDialog(m != null && m.errCode == 0 ? StringResource.LOGIN.MSG_BIND_OK : StringResource.LOGIN.MSG_BIND_FAIL, null);
    }
}
