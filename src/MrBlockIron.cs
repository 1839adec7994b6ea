using UnityEngine;

/// <summary>
/// Component with no behaviour; it only marks a block as iron.
/// </summary>
public class MrBlockIron : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
