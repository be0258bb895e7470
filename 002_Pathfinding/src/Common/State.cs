/*
 * Value structs that hold game state: characters with their commands and buffs, items with
 * affixes, items lying on a map, fog per map, play statistics, NPC menus, quests, achievements,
 * stat comparisons, announcements, config and gallery unlocks. Structs nest by value, such as
 * ItemState inside MapItemState, but every List or array field is a reference, so a copied struct
 * shares that collection with its source. Most are marked [System.Serializable] so Unity can
 * serialize them as fields; six are not.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Assigning a CharacterState copies its numbers and enums, but cmdList, elitePropertyList and
    /// buffStateList still point at the same lists. In a default instance all three are null until
    /// assigned.
    /// </summary>
    [System.Serializable]
    public struct CharacterState
    {
        public int id;
        public int map_id;
        public int spawner_id;
        public DEFINE.MAPCHAR_TYPE charType;
        public DEFINE.MAPCHAR_SUBTYPE charSubType;
        public DEFINE.MAPCHAR_DIR dir;
        public float pos_x;
        public float pos_y;
        public int nowHP;
        public int nowMP;
        /// <summary>
        /// Each Command keeps its own CurrentRecastTime. Because Command is a struct, changing a
        /// list entry means reading it, editing the copy and writing it back by index.
        /// </summary>
        public List<Command> cmdList;
        public int advTargetIndex;
        public float itemRecastTime;
        public List<int> elitePropertyList;
        public List<BuffState> buffStateList;
    }

    [System.Serializable]
    public struct BuffState
    {
        public int buff_id;
        public DEFINE.BUFF_TYPE buff_type;
        public float value;
        public float remainingTime;
        public float startTime;
        public float nowIntervalTime;
        public float intervalTime;
        public int effect_id;
    }

    [System.Serializable]
    public struct Command
    {
        public DEFINE.CMD_TYPE Type;
        public int id;
        public float CurrentRecastTime;
    }

    [System.Serializable]
    public struct Affix
    {
        public int affix_id;
        public float primaryValue;
        public float secondaryValue;
    }

    [System.Serializable]
    public struct ItemState
    {
        public int item_id;
        public int item_lv;
        public DEFINE.ITEM_RARITY rarity;
        public int value;
        public bool isUnidentified;
        public int stackCount;
        public int nowDurability;
        public int maxDurability;
        /// <summary>
        /// Shared by reference when an ItemState is copied, so adding an Affix through the copy
        /// also changes the original item.
        /// </summary>
        public List<Affix> affixList;
        public int seedValue;
        public int highGrade_id;
        public int editCount;
    }

    [System.Serializable]
    public struct MapItemState
    {
        public int map_id;
        public float pos_x;
        public float pos_y;
        /// <summary>
        /// Embedded by value, so editing item on a copied MapItemState leaves the stored entry
        /// unchanged.
        /// </summary>
        public ItemState item;
        public float timer;
    }

    /// <summary>
    /// Without [System.Serializable], Unity's serializer skips fields of this type. fogValues is
    /// one array shared by every copy.
    /// </summary>
    public struct MapFogState
    {
        public int map_id;
        public byte[] fogValues;
    }

    [System.Serializable]
    public struct PlayingState
    {
        public float moveDistance;
        public int killEnemyCount;
        public int killEliteCount;
        public int gameOverCount;
        public int itemDropCount;
        public int legendaryDropCount;
        public int editAffixCount;
        public int conversionCount;
        public int totalMoney;
        public int totalExp;
        public int totalDamage;
        public int totalTakeDamage;
    }

    [System.Serializable]
    public struct NPC_Menu
    {
        public int uiText_id;
        public DEFINE.NPC_MENU_TYPE type;
        public string adv_label;
        public int quest_id;
        public ScenarioFlagState[] scenarioFlags;
    }

    [System.Serializable]
    public struct QuestState
    {
        public int quest_id;
        public int[] values;
        public int report_Char_id;
        public int nextQuest_id;
        public string clearedAdv_label;
    }

    /// <summary>
    /// Also unmarked for Unity serialization. It holds only value fields, so every copy is fully
    /// independent.
    /// </summary>
    public struct AchieveState
    {
        public int id;
        public bool isUnlocked;
        public bool isNotified;
    }

    [System.Serializable]
    public struct CompareParam
    {
        public int maxHP;
        public int maxMP;
        public int base_str;
        public int base_int;
        public int base_vit;
        public int base_mnd;
        public int atk;
        public int matk;
        public int def;
        public int mdef;
        public float fr;
        public float cr;
        public float lr;
        public float attackSpd;
        public float castSpd;
        public float criticalChance;
        public float criticalDmgRate;
        public float moveSpd;
    }

    public struct AnnounceState
    {
        public string message;
        public Color32 color;
    }

    public struct KeyBindData
    {
        public string name;
        public string key;
    }

    /// <summary>
    /// Not serialized by Unity as a field. keyBindDataList starts null in a default instance, and
    /// copies of a ConfigData share the same key binding list.
    /// </summary>
    public struct ConfigData
    {
        public DEFINE.LANG_SETTING language;
        public bool isFullScreen;
        public float bgmVolume;
        public float seVolume;
        public float gameVoiceVolume;
        public float advVoiceVolume;
        public float advMsgSpeed;
        public float advAutoBrPageSpeed;
        public bool isAdvPlayVoiceToNext;
        //キーコンフィグ
        public List<KeyBindData> keyBindDataList;
    }

    /// <summary>
    /// Both unlock lists are null in a default instance and are shared by reference between copies.
    /// </summary>
    public struct GalleryData
    {
        public List<UnlockGallery> cgViewList;
        public List<UnlockGallery> replayList;
    }
}
