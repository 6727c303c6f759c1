/*
 * Base behaviour with an overridable TestFunction that does nothing by default.
 */
using UnityEngine;

public class IGame : MonoBehaviour
{
    private int P { get; set; }

    public virtual void TestFunction(int id)
    {
    }
}
