using UnityEngine;

/// <summary>
/// Has no behaviour; it only sits on the player marker object.
/// </summary>
public class UI_MiniMap_Player : MonoBehaviour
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
