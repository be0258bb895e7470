/*
 * Holds one menu button's label, colour and index. When it is clicked, it sends its index back to
 * the parent CharacterAccessMenu. Setup sets the index and text after cloning the template.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static Common.DEFINE;
using Common;

public class CharacterAccessMenu_Btn : MonoBehaviour
{
    [SerializeField]
    private CharacterAccessMenu m_ParentMenu = null;    //メニュー（親）

    [SerializeField]
    private Text m_DispName = null;    //メニュー項目名
    [SerializeField]
    private int m_Index = 0;           //対象のインデックス番号

    //------------------------------
    //プロパティ
    public CharacterAccessMenu ParentMenu
    {
        set { m_ParentMenu = value; }
    }
    public string DispName_text
    { 
        get { return m_DispName.text; }
        set { m_DispName.text = value; }
    }
    public Color32 DispName_color
    {
        get { return m_DispName.color; }
        set { m_DispName.color = value; }
    }
    public int Index
    { 
        set { m_Index = value; } 
    }

    //------------------------------
    private void Start()
    {

    }

    //------------------------------
    private void Update()
    {

    }
    
    //------------------------------
    //選択された場合
    public void OnClick() 
    {
        // m_ParentMenu is a serialized field. The Setup code shown never sets it, so clones keep
        // the value copied from the template.
        m_ParentMenu.OnClickMenu(m_Index);
    }
}
