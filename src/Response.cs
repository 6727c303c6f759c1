/// <summary>
/// Plain shape pairing a text message with an integer result code.
/// </summary>
public class Response {
    public string message{get;set;}
    public int resultCode{get;set;}
}
