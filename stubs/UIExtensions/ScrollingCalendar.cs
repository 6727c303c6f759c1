// Stand-in for the Unity UI Extensions plug-in: the ScrollingCalendar example (only what the game's scripts call).
namespace UnityEngine.UI.Extensions.Examples
{
    public class ScrollingCalendar : MonoBehaviour
    {
        /// <summary>True once a date has been chosen.</summary>
        public bool check;
    }
}
