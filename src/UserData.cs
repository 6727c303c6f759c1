/// <summary>
/// Plain struct grouping a user's name, contact, login and address strings.
/// </summary>
public struct UserData
{
    public string fullName;
    public string phone;
    public string userName;
    public string password;
    public string email;
    public string address;
}
