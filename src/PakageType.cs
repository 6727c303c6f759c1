/// <summary>
/// Package ids the payment panel knows, compared with the server package list's ids as ints.
/// </summary>
public enum PakageType
{
    ONE_MONTH = 1,
    ONE_YEAR = 2,
}
