using UnityEngine;

/// <summary>
/// Has no behavior; it only marks the bottom menu object.
/// </summary>
public class UI_BottomMenu : MonoBehaviour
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
