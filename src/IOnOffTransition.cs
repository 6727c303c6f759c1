using UnityEngine;

/// <summary>
/// The Interface for apply on and off transition
/// </summary>
public interface IOnOffTransition 
{
    void Transition(bool on);    
}
