// Stand-in for the scene file PhoneValidate (a phone number checked by a one-time code): its root objects and Inspector values.
using UnityEngine;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("PhoneValidate")]
        static void PhoneValidate()
        {
            GameObject canvas = Canvas("Canvas");
            LoginPopups(canvas);
            PhoneValidateController controller = Child<PhoneValidateController>(canvas, "PhoneValidateController");
            PhoneNumbersController phone = controller.updatePhone = LoginPanel<PhoneNumbersController>(controller.gameObject, "UpdatePhone", true);
            phone.panel_1 = LoginObject(phone.gameObject, "Panel1", true);
            phone.panel_2 = LoginObject(phone.gameObject, "Panel2", false);
            phone.panelConfirmResend = LoginObject(phone.gameObject, "ConfirmResend", false);
        }
    }
}
