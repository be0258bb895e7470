/*
 * Shows a floating number or a level-up label on a UI Text and animates it with iTween.
 * ExecDrawValue picks the color, font size and lifetime from the value type and the target's
 * character type. It then moves the object, on a curved path for damage or a straight rise for
 * heals, fades the text's alpha through Update_TextAlpha, and schedules the object's destruction.
 * ExecDrawLvup runs a similar rise-and-fade but schedules no destruction. OnDestroy stops any
 * tweens still running on the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class CharacterValue : MonoBehaviour
{
    //-------------------------------------
    // Define
    //-------------------------------------
    private readonly Color32 COLOR_HEAL_HP = new Color32(128, 255, 128, 255);
    private readonly Color32 COLOR_HEAL_MP = new Color32(128, 128, 255, 255);

    //-------------------------------------
    // Local Variable
    //-------------------------------------
    [SerializeField]
    private Text m_ValueTxt;

    //-------------------------------------
    // Public Function
    //-------------------------------------
    public void ExecDrawValue(int value, DEFINE.CMDVALUE_TYPE valueType, DEFINE.MAPCHAR_TYPE charType)
    {
        // DELETE_TIME is the movement duration, and both the fade length and the destroy delay are
        // derived from it.
        Color32 textColor = new Color32(255, 255, 255, 255);
        float DELETE_TIME = 2.0f;

        // The font is reset to the default size on every call, and only a critical hit on a
        // non-player raises it to 36.
        m_ValueTxt.fontSize = 24;
        switch (valueType)
        {
            case DEFINE.CMDVALUE_TYPE.DAMAGE_NORMAL:
            case DEFINE.CMDVALUE_TYPE.DAMAGE_CRITICAL:
                {
                    switch(charType)
                    {
                        // Damage taken by the player is always red, whether it is normal or
                        // critical.
                        case DEFINE.MAPCHAR_TYPE.PLAYER:
                            {
                                textColor = new Color32(255, 64, 64, 255);
                                break;
                            }
                        default:
                            // On any other character type, a critical hit lasts longer (2.5 s),
                            // turns yellow and uses the larger font.
                            if(valueType == DEFINE.CMDVALUE_TYPE.DAMAGE_CRITICAL)
                            {
                                DELETE_TIME = 2.5f;
                                textColor = new Color32(255, 255, 64, 255);
                                m_ValueTxt.fontSize = 36;
                            }
                            if (valueType == DEFINE.CMDVALUE_TYPE.DAMAGE_NORMAL)
                            {
                                textColor = new Color32(255, 255, 255, 255);
                            }
                            break;
                    }

                    m_ValueTxt.text = value.ToString();
                    m_ValueTxt.color = textColor;
                    // These are two local-space waypoints: iTween moves the object through (40,
                    // 60) and then (60, -80), giving an arc that rises and then falls.
                    Vector3[] pos_cash = new Vector3[2];
                    pos_cash[0].Set(40.0f, 60.0f, 0.0f);
                    pos_cash[1].Set(60.0f, -80.0f, 0.0f);
                    iTween.MoveTo(
                        gameObject,
                        iTween.Hash(
                            "path", pos_cash,
                            "time", DELETE_TIME,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutQuad));
                    // The fade runs from 0.25 s to DELETE_TIME - 0.25 s, so it finishes before the
                    // motion does. For a critical hit the motion takes 2.5 s and the fade runs
                    // from 0.25 s to 2.25 s.
                    iTween.ValueTo(
                        gameObject,
                        iTween.Hash(
                            "from", 1.0f,
                            "to", 0.0f,
                            "time", DELETE_TIME - 0.5f,
                            "delay", 0.25f,
                            "onupdate", "Update_TextAlpha"));
                }
                break;
            case DEFINE.CMDVALUE_TYPE.HEAL_HP:
            case DEFINE.CMDVALUE_TYPE.HEAL_MP:
                {
                    if (valueType == DEFINE.CMDVALUE_TYPE.HEAL_HP)
                    {
                        textColor = COLOR_HEAL_HP;
                    }
                    if (valueType == DEFINE.CMDVALUE_TYPE.HEAL_MP)
                    {
                        textColor = COLOR_HEAL_MP;
                    }
                    m_ValueTxt.text = value.ToString();
                    m_ValueTxt.color = textColor;

                    // Heals always use 2 s: the text rises to local y 48 while fading from 0.25 s
                    // to 2.25 s.
                    DELETE_TIME = 2.0f;
                    iTween.MoveTo(
                        gameObject,
                        iTween.Hash(
                            "y", 48,
                            "time", DELETE_TIME,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutQuad));
                    iTween.ValueTo(
                        gameObject,
                        iTween.Hash(
                            "from", 1.0f,
                            "to", 0.0f,
                            "time", DELETE_TIME,
                            "delay", 0.25f,
                            "onupdate", "Update_TextAlpha"));
                }
                break;
        }
        // The object is destroyed 1 s after the motion ends, for example at 3.5 s for a critical
        // hit and 3 s otherwise. Value types not handled above still reach this line, so such an
        // object is destroyed after 3 s with no text set and no tween.
        Destroy(gameObject, DELETE_TIME + 1.0f);
    }

    /// <summary>
    /// Shows a yellow size-36 "LEVEL UP!!" label that rises to local y 48 over 2.5 s and starts
    /// fading at 0.25 s. This method schedules no destruction.
    /// </summary>
    public void ExecDrawLvup()
    {
        float DELETE_TIME = 2.5f;

        m_ValueTxt.fontSize = 36;
        m_ValueTxt.color = new Color32(255, 255, 64, 255);
        m_ValueTxt.text = "LEVEL UP!!";
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "y", 48,
                "time", DELETE_TIME,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad));
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", 1.0f,
                "to", 0.0f,
                "time", DELETE_TIME,
                "delay", 0.25f,
                "onupdate", "Update_TextAlpha"));
    }

    //-------------------------------------
    // Evnet
    //-------------------------------------
    private void Update_TextAlpha(float alpha)
    {
        // iTween calls this by name each frame through ValueTo's "onupdate". It keeps the current
        // RGB and replaces only the alpha.
        m_ValueTxt.color = new Color(m_ValueTxt.color.r, m_ValueTxt.color.g, m_ValueTxt.color.b, alpha);
    }

    private void OnDestroy()
    {
        // Removes the object's tweens so that no update callback arrives after destruction.
        iTween.Stop(gameObject);
    }
}
