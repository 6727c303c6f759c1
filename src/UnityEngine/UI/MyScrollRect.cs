namespace UnityEngine.UI
{
    /// <summary>
    /// The game's own scroll view: a ScrollRect, used where the scenes hold MyScrollRect
    /// (registration panel, payment web view, home background, wheels).
    /// </summary>
    public class MyScrollRect : ScrollRect
    {
    }
}
