/*
 * Switch passes the state to every IOnOffTransition on this object. The components are collected
 * on first use and cached while the array is non-empty.
 */
using UnityEngine;

public class OnOffButtons : MonoBehaviour
{
	private IOnOffTransition[] transitions;
	
    public void Switch(bool on)
	{
		if(transitions == null || transitions.Length == 0)
		{
			transitions = GetComponents<IOnOffTransition>();
		}
		Debug.Log(gameObject.name + transitions.Length);
		foreach (var t in transitions)
		{

			t.Transition(on);
		}
	}
}
