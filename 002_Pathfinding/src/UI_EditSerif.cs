/*
 * Picks one of five UI texts at random when the object starts and writes it to m_Serif; nothing
 * changes after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EditSerif : MonoBehaviour
{
    private UIManager UIManager;

    [SerializeField] private Text m_Serif;                          // セリフ

    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        string serifTxt = UIManager.GetUIText(241);
        // Random.Range with int arguments excludes the upper bound, so randSerif is 0 to 4 and
        // every case is reachable; the text chosen before the switch is the same as case 0.
        int randSerif = Random.Range(0, 5);
        switch (randSerif)
        {
            case 0:
                serifTxt = UIManager.GetUIText(241);
                break;
            case 1:
                serifTxt = UIManager.GetUIText(242);
                break;
            case 2:
                serifTxt = UIManager.GetUIText(243);
                break;
            case 3:
                serifTxt = UIManager.GetUIText(244);
                break;
            case 4:
                serifTxt = UIManager.GetUIText(245);
                break;
        }
        m_Serif.text = serifTxt;
    }

    void Update()
    {

    }
}
