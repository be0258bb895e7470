/*
 * Holds a SimpleAnimator reference; Start and Update are empty.
 */
using UnityEngine;

public class UI_TestScript : MonoBehaviour
{
    [SerializeField] SimpleAnimator m_SimpleAnimator;

    void Start()
    {
    }
    
    void Update()
    {
    }
}
