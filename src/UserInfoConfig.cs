/*
 * Fills six labels in a fixed order (full name, phone, username, email, address, password), so
 * listInfo needs at least six entries.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UserInfoConfig : MonoBehaviour
{
    public List<TMP_Text> listInfo;

    public void Initialize(string s_FullName, string s_Phone, 
                        string s_UserName, string s_Email, string s_Address, string s_Password)
    {
        // Khởi tạo list info user
        listInfo[0].text = s_FullName;
        listInfo[1].text = s_Phone;
        listInfo[2].text = s_UserName;
        listInfo[3].text = s_Email;
        listInfo[4].text = s_Address;
        // A non-empty password shows as six asterisks, and an empty one stays empty.
        if (string.IsNullOrEmpty(s_Password))
        {
            listInfo[5].text = s_Password;
        }
        else
        {
            listInfo[5].text = "******";
        }
    }
}
