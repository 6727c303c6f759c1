using UnityEngine;

/// <summary>
/// Stores only a plate flag.
/// </summary>
public class ItemSellingBase : MonoBehaviour
{
    private bool needPlate;

    public void SetPlate(bool needPlate)
    {
        this.needPlate = needPlate;
    }

    public bool IsNeedPlate()
    {
        return needPlate;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
