/// <summary>
/// Two server constants; E_SERVER_LAP is zero and E_SERVER_PRO is one.
/// </summary>
public enum EServerDefine
{
    E_SERVER_LAP,

    E_SERVER_PRO
}
