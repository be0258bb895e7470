/*
 * Holds references to the Text elements for a character's class level, costume and stats, plus
 * fields for current and next stat values. Start and Update contain no code.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Inventory_CharacterParam : MonoBehaviour {
  /// <summary>
  /// Current values start at -1 and next values at the default 0. Nothing in this class changes
  /// either set.
  /// </summary>
  int m_PlayerID = -1;
  int m_Lv = -1;
  int m_HPValue = -1;
  int m_MPValue = -1;
  int m_CurrentMaxHP = -1;
  int m_CurrentMaxMP = -1;
  int m_CurrentStr = -1;
  int m_CurrentInt = -1;
  int m_CurrentVit = -1;
  int m_CurrentMnd = -1;
  int m_CurrentAtk = -1;
  int m_CurrentMAtk = -1;
  int m_CurrentDef = -1;
  int m_CurrentMDef = -1;
  float m_CurrentFR = -1f;
  float m_CurrentCR = -1f;
  float m_CurrentLR = -1f;
  float m_CurrentAttackSpd = -1f;
  float m_CurrentCastSpd = -1f;
  float m_CurrentCritChance = -1f;
  float m_CurrentCritRate = -1f;
  float m_CurrentMoveSpd = -1f;

  int m_NextMaxHP;
  int m_NextMaxMP;
  int m_NextStr;
  int m_NextInt;
  int m_NextVit;
  int m_NextMnd;
  float m_NextFR;
  float m_NextCR;
  float m_NextLR;
  float m_NextAttackSpd;
  float m_NextCastSpd;
  float m_NextCritChance;
  float m_NextCritRate;
  float m_NextMoveSpd;

  #region public変数
  public ParamText m_ParamText;

  /// <summary>
  /// Marked serializable so that Unity shows these Text fields on m_ParamText in the Inspector.
  /// </summary>
  [System.Serializable]
  public struct ParamText {
    public Text ClassLv;
    public Text Costume;
    public Text HP;
    public Text MP;
    public Text Str;
    public Text Int;
    public Text Vit;
    public Text Mnd;
    public Text Atk;
    public Text MAtk;
    public Text Def;
    public Text MDef;
    public Text fr;
    public Text cr;
    public Text lr;
    public Text AttackSpd;
    public Text CastSpd;
    public Text CriticalChange;
    public Text CriticalDmgRate;
    public Text MoveSpd;
  }
  #endregion

  void Start() {

  }

  void Update() {

  }

}
