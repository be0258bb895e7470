/*
 * Test helper that shows where a skill starts for each facing of a character. After a short delay
 * it loads the character given by m_CharID onto this object's MapCharacter. From then on, every
 * frame it asks SkillManager for the start position of m_SkillID toward the mouse for each of
 * eight directions, and it draws those positions as gizmos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(MapCharacter))]
public class StartSkillPosChecker : MonoBehaviour
{
    /*---------------------------------
     * private
     * --------------------------------*/
    private SkillManager SkillManager; //スキルマネージャ

    private MapCharacter m_MapCharacter; 
    private List<Vector2> m_StartSkillPosList;
    /// <summary>
    /// Set when SetupTester finishes. Until then Update does nothing, because SkillManager and the
    /// character are not yet loaded.
    /// </summary>
    private bool m_IsEndSetUp;

    /*---------------------SERIALIZE_FIELD-----------------------*/
    [SerializeField]
    private int m_CharID; 
    [SerializeField]
    private int m_SkillID;
    [SerializeField]
    private Camera m_MainCamera; 

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SetupTester());
    }

    // Update is called once per frame
    void Update()
    {
        if (m_IsEndSetUp == false) return;

        // Converts the mouse position from screen to world space; the z of the result is dropped
        // when it is stored as a Vector2.
        Vector2 mousePos = m_MainCamera.ScreenToWorldPoint(Input.mousePosition);

        //リスト初期化
        m_StartSkillPosList = new List<Vector2>();

        //8方分のポジションを取得
        for(int i = 0; i < 8; i++)
        {
            //初期方向を設定
            m_MapCharacter.SetDir((Common.DEFINE.MAPCHAR_DIR)i);

            //初期ポジションの設定
            Vector2 skillStartPos = SkillManager.GetStartPos(m_SkillID, gameObject, mousePos);

            //リストに登録
            m_StartSkillPosList.Add(skillStartPos);
        }

        //初期方向を設定
        m_MapCharacter.SetDir(Common.DEFINE.MAPCHAR_DIR.U);
    }

    IEnumerator SetupTester()
    {
        // The singleton and the component are fetched after a 0.1 s delay rather than in Start.
        yield return new WaitForSeconds(0.1f);
        SkillManager = SingletonMonoBehaviour<SkillManager>.Instance;
        m_MapCharacter = GetComponent<MapCharacter>();

        //キャラの初期化
        Common.CharacterState state = new Common.CharacterState();
        // The loaded character gets only this id and an empty buff list.
        state.id = m_CharID;
        state.buffStateList = new List<Common.BuffState>();
        yield return StartCoroutine(m_MapCharacter.LoadCharacter(state));

        m_IsEndSetUp = true;
    }

    //エディタで可視化
    void OnDrawGizmos()
    {
        if (m_StartSkillPosList == null) return;

        Color color = new Color(1, 1, 1);
        // Index i equals the direction value set in Update. Mirror-image directions share a color
        // (UL and UR green, L and R blue, DL and DR yellow), while U is red and D is magenta.
        for (int i = 0; i < m_StartSkillPosList.Count; i++)
        {
            switch (i)
            {
                case (int)Common.DEFINE.MAPCHAR_DIR.U: color = Color.red; break;
                case (int)Common.DEFINE.MAPCHAR_DIR.UL: color = Color.green; break;
                case (int)Common.DEFINE.MAPCHAR_DIR.L: color = Color.blue; break;
                case (int)Common.DEFINE.MAPCHAR_DIR.DL: color = Color.yellow; break;
                case (int)Common.DEFINE.MAPCHAR_DIR.D: color = Color.magenta; break;
                case (int)Common.DEFINE.MAPCHAR_DIR.DR: color = Color.yellow; break;
                case (int)Common.DEFINE.MAPCHAR_DIR.R: color = Color.blue; break;
                case (int)Common.DEFINE.MAPCHAR_DIR.UR: color = Color.green; break;
                default: break;
            }

            Gizmos.color = color;
            // Each start position is drawn as a 1-unit wire cube.
            Gizmos.DrawWireCube(m_StartSkillPosList[i], new Vector3(1, 1, 1));
        }
    }
}
