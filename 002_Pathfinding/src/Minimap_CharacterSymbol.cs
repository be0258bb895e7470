/*
 * Rotates or hides a character's minimap icon. For the player, the Image turns in 45° steps to
 * match the character's facing whenever that facing changes. For an enemy, the icon is hidden once
 * the enemy is dead. The icon is also hidden for a character whose id is 8000.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class Minimap_CharacterSymbol : MonoBehaviour
{
    //-------------------------------------
    /// Local Variable
    //-------------------------------------
    DEFINE.MAPCHAR_DIR          m_Dir;
    [SerializeField]
    MapCharacter                m_Character;

    //-------------------------------------
    /// Function
    //-------------------------------------
    private void Start()
    {
        m_Dir = DEFINE.MAPCHAR_DIR.U;
        Update_Draw();
        GetComponent<Image>().enabled = true;
    }

    private void Update()
    {
        if(m_Character.LocalState.id == 8000 && GetComponent<Image>().enabled)
        {
            GetComponent<Image>().enabled = false;
            return;
        }

        switch (m_Character.CharType)
        {
            case DEFINE.MAPCHAR_TYPE.PLAYER:
                // Redraws only when the direction changes, rather than every frame.
                if (m_Dir != m_Character.Dir)
                {
                    m_Dir = m_Character.Dir;
                    Update_Draw();
                }
                break;

            case DEFINE.MAPCHAR_TYPE.ENEMY:
                if (m_Character.Action == DEFINE.MAPCHAR_ACTION.DEAD)
                {
                    GetComponent<Image>().enabled = false;
                }
                break;
        }
    }

    private void Update_Draw()
    {
        // Angles run counterclockwise from up: U is 0°, L 90°, D 180° and R 270°, with the
        // diagonals in between. The x and y rotations are kept unchanged.
        Vector3 rot = transform.rotation.eulerAngles;
        switch (m_Dir)
        {
            case DEFINE.MAPCHAR_DIR.U: rot.z = 0.0f; break;
            case DEFINE.MAPCHAR_DIR.UL: rot.z = 45.0f; break;
            case DEFINE.MAPCHAR_DIR.L: rot.z = 90.0f; break;
            case DEFINE.MAPCHAR_DIR.DL: rot.z = 135.0f; break;
            case DEFINE.MAPCHAR_DIR.D: rot.z = 180.0f; break;
            case DEFINE.MAPCHAR_DIR.DR: rot.z = 225.0f; break;
            case DEFINE.MAPCHAR_DIR.R: rot.z = 270.0f; break;
            case DEFINE.MAPCHAR_DIR.UR: rot.z = 315.0f; break;
        }
        transform.rotation = Quaternion.Euler(rot);
    }
}
