/*
 * Compile-time string constants: a version label shown as text, and achievement type keys whose
 * values each equal their own field names. ON_FLAG has no difficulty suffix, unlike its four
 * per-difficulty variants.
 */
using UnityEngine;

namespace Common
{
    public static class APP_VERSION
    {
        /// <summary>
        /// As a const, this label is copied into every assembly that references it when that
        /// assembly is compiled.
        /// </summary>
        public const string VERSION = "Trial 1.1.0";
    }

    public static class ACHIEVE_TYPE
    {
        public const string MOVE_DISTANCE = "MOVE_DISTANCE";
        public const string KILL_ENEMY_COUNT = "KILL_ENEMY_COUNT";
        public const string KILL_ELITE_COUNT = "KILL_ELITE_COUNT";
        public const string DROP_LEGENDARY_COUNT = "DROP_LEGENDARY_COUNT";
        public const string ALL_PART_EQUIP = "ALL_PART_EQUIP";
        public const string ALL_PART_EQUIP_LEGEND = "ALL_PART_EQUIP_LEGEND";
        public const string EDIT_AFFIX_COUNT = "EDIT_AFFIX_COUNT";
        public const string CONVERSION_COUNT = "CONVERSION_COUNT";
        public const string ON_FLAG_EASY = "ON_FLAG_EASY";
        public const string ON_FLAG_NORMAL = "ON_FLAG_NORMAL";
        public const string ON_FLAG_NIGHTMARE = "ON_FLAG_NIGHTMARE";
        public const string ON_FLAG_HELL = "ON_FLAG_HELL";
        public const string GAME_CLEAR_EASY = "GAME_CLEAR_EASY";
        public const string GAME_CLEAR_NORMAL = "GAME_CLEAR_NORMAL";
        public const string GAME_CLEAR_NIGHTMARE = "GAME_CLEAR_NIGHTMARE";
        public const string GAME_CLEAR_HELL = "GAME_CLEAR_HELL";
        public const string ON_FLAG = "ON_FLAG";
        public const string MAX_LEVEL_MELEE = "MAX_LEVEL_MELEE";
        public const string MAX_LEVEL_CASTER = "MAX_LEVEL_CASTER";
    }
}
