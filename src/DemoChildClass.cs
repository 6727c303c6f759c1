/*
 * Subclass of FillBar that exposes the protected timeMax through a read-write TimeMax property.
 */
using Game_1_Demo;
using UnityEngine;

public class DemoChildClass : FillBar
{
    public BindingDatasGame1 controller;
    
    public float TimeMax
    {
        get => timeMax;
        set => timeMax = value;
    }

    protected void Start()
    {
        
    }

   
}
