// Stand-in for the scene file PCLogin (the PC login screens): its root objects and Inspector values.
using TMPro;
using UnityEngine;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("PCLogin")]
        static void PCLogin()
        {
            Managers();   // a PC build's first scene (the player's --scene PCLogin)
            GameObject canvas = Canvas("Canvas");
            PCRegisterLogin controller = Child<PCRegisterLogin>(canvas, "PCRegisterLogin");
            PCForm form = controller.form = LoginPanel<PCForm>(controller.gameObject, "PCForm", true);
            form.login = LoginPanel<PCLoginForm>(form.gameObject, "Login", true);
            form.login._errorObj = LoginObject(form.login.gameObject, "Error", false);
            form.login._errorObj.AddComponent<TextMeshProUGUI>();
            form.activeCode = LoginPanel<PCActiveCodeForm>(form.gameObject, "ActiveCode");
            form.activeCode._error = LoginObject(form.activeCode.gameObject, "Error", false);
            form.activeCode._error.AddComponent<TextMeshProUGUI>();
            form.activeCode._panelSuccess = LoginObject(form.activeCode.gameObject, "Success", false);
            form.confirmInfo = LoginPanel<PCConfirmUserInfo>(form.gameObject, "ConfirmInfo");
            form.forgotPass = LoginObject(form.gameObject, "ForgotPass", false);
        }
    }
}
