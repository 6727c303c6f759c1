/*
 * Holds scene references to the login controllers, the confirmation flow, and related buttons and
 * texts; it has no behavior of its own.
 */
using UnityEngine;
using TMPro;

public class LoginForm : MonoBehaviour
{
    public UserNameAndPasswordController type_1;
    public PhoneNumbersController type_2;
    public ActiveCodeController type_3;
    public ConfirmInfomation confirm;
    public GameObject BtnNhapMaKichHoat;
    public GameObject TextDangNhap;
    public TMP_Text textLogin;
    public GameObject btnLogin;
    public GameObject btnPhone;
    public GameObject btnLoginThai;
    public GameObject btnTimHieuThemTH;

}
