/*
 * Picks one of five shop lines at random when the panel starts. Random.Range with int arguments
 * excludes its upper bound, so cases 0 to 4 map to UI texts 181 to 185. The default branch keeps
 * text 181, which was set beforehand.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DEFINE = Common.DEFINE;

public class UI_ShopSerif : MonoBehaviour
{
    private UIManager UIManager;

    [SerializeField] Text  m_Serif = null;

    void Start()
    {
        this.UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        string serifStr = UIManager.GetUIText(181);
        switch(UnityEngine.Random.Range(0, 5))
        {
        case 0:
            serifStr = UIManager.GetUIText(181);
            break;
        case 1:
            serifStr = UIManager.GetUIText(182);
            break;
        case 2:
            serifStr = UIManager.GetUIText(183);
            break;
        case 3:
            serifStr = UIManager.GetUIText(184);
            break;
        case 4:
            serifStr = UIManager.GetUIText(185);
            break;
        default:
            break;
        }

        m_Serif.text = serifStr;
    }

    void Update()
    {
    }

}
