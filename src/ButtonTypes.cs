/// <summary>
/// Three constants; NotDefined is zero and so the default value.
/// </summary>
public enum ButtonTypes
{
    NotDefined, Previous, Next   
}
