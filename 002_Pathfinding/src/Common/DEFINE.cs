/*
 * Gathers the game's shared vocabulary into one static class. Enums number battle properties,
 * buffs, skills, items, map characters, commands and UI modes. String constants must match
 * resource paths, scene names, tags, input names, animator parameters and hierarchy paths. Numeric
 * tuning values cover damage, criticals, resistances, items, elites and camera limits. Nothing
 * here holds state or runs logic: every field is a compile-time constant except the five item
 * colours, which are static readonly because a Color32 struct cannot be const. UnityEngine is
 * imported only for that Color32 type.
 */
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Being static, the class cannot be instantiated or inherited, so members are read as
    /// DEFINE.NAME and nested enums as DEFINE.ENUM_NAME.MEMBER. Const values are copied into the
    /// reading code when it compiles, so a changed number reaches a reader only once that reader is
    /// rebuilt.
    /// </summary>
    public static class DEFINE
    {
        // ====================
        // ---- 列挙体 ----
        // ====================
        public enum BATTLE_PROPERTY_TYPE                        // バトルプロパティ効果対象
        {
            /// <summary>
            /// NONE = -1 makes STR_UP 0 and each later member one higher, ending at
            /// IMMUNE_LIGHT_DMG = 94. Inserting a member anywhere shifts the number of every member
            /// after it. The -1 is the same value as DEFAULT_ID and DEFAULT_INVALID_VALUE.
            /// </summary>
            NONE = -1,
            STR_UP,                                             // STR上昇
            INT_UP,                                             // INT上昇
            VIT_UP,                                             // VIT上昇
            MND_UP,                                             // MND上昇
            ALL_BASEPARAM_UP,                                   // 全BaseParam上昇
            MOVE_SPD_PERCENT_UP,                                // 移動速度アップ(%増加)
            CRITICAL_CHANCE_UP,                                 // クリティカル発動率アップ(恒常上昇)
            CRITICAL_DAMAGE_UP,                                 // クリティカルダメージ割合アップ(恒常上昇)
            ATTACK_SPD_UP,                                      // 攻撃速度アップ
            CAST_SPD_UP,                                        // 詠唱速度アップ
            MINION_ADD_SKILL,                                   // ミニオンにスキル追加(スキルIDリストを使用)
            /// <summary>
            /// The five ADD_STATEBUFF members (11–15) follow ELEMENTAL's order, so
            /// ADD_STATEBUFF_PHYSICS plus an ELEMENTAL value lands on the matching member: 11 +
            /// FIRE (2) = 13, ADD_STATEBUFF_FIRE. Reordering either enum alone breaks that
            /// correspondence.
            /// </summary>
            ADD_STATEBUFF_PHYSICS,                              // 物理属性でバフを発動(Bufflistを使用)
            ADD_STATEBUFF_ARCANE,                               // 神秘属性でバフを発動(Bufflistを使用)
            ADD_STATEBUFF_FIRE,                                 // 火炎属性でバフを発動(Bufflistを使用)
            ADD_STATEBUFF_THUNDER,                              // 雷撃属性でバフを発動(Bufflistを使用)
            ADD_STATEBUFF_COLD,                                 // 冷気属性でバフを発動(Bufflistを使用)
            /// <summary>
            /// The resistance members (16–18) use fire, cold, lightning order, which is not
            /// ELEMENTAL's order (thunder comes before cold there). An offset taken from ELEMENTAL
            /// therefore does not map onto them.
            /// </summary>
            FR_UP,                                              // 火炎属性耐性アップ
            CR_UP,                                              // 冷気属性耐性アップ
            LR_UP,                                              // 雷撃属性耐性アップ
            ALL_ELMRES_UP,                                      // 神秘属性以外の属性耐性アップ
            ALL_SKILL_LV_UP,                                    // 全スキルのスキルレベルアップ(HitNorthを強化)
            DRAIN_HP,                                           // ドレインHP(HitNorthを強化)
            DRAIN_MP,                                           // ドレインMP(HitNorthを強化)
            KILL_HP,                                            // ドレインHP(Kill時に回復)
            KILL_MP,                                            // ドレインMP(Kill時に回復)
            /// <summary>
            /// ADD_FIRE_DMG..ADD_THUNDER_DMG (25–27) and
            /// FIRE_DMG_PERCENT_UP..THUNDER_DMG_PERCENT_UP (28–30) share fire, cold, thunder order
            /// three apart. For example, ADD_COLD_DMG 26 + 3 = COLD_DMG_PERCENT_UP 29.
            /// </summary>
            ADD_FIRE_DMG,                                       // 火炎属性追加ダメージ
            ADD_COLD_DMG,                                       // 冷気属性追加ダメージ
            ADD_THUNDER_DMG,                                    // 雷撃属性追加ダメージ
            FIRE_DMG_PERCENT_UP,                                // 火炎属性ダメージ割合アップ
            COLD_DMG_PERCENT_UP,                                // 冷気属性ダメージ割合アップ
            THUNDER_DMG_PERCENT_UP,                             // 雷撃属性ダメージ割合アップ
            MP_COST_DOWN,                                       // MP消費減少
            MATERIAL_MINION_DROP_UP,                            // 素材ミニオンのドロップ率アップ
            DMG_IGNORE_DEF,                                     // 全ダメージ無視(物理ダメージからDEF,MDEFを引かない)
            IMMUNE_BUFF,                                        // 状態異常無効
            SUMMON_ADD_SKILL,                                   // 召喚モンスターにスキル追加(スキルIDリストを使用)
            SUMMON_INVINCIBLE,                                  // 召喚モンスター無敵
            BUFF_SELF_DISABLE_DEF_DOWN,                         // 独自バフ(纏う死神-倒すDEF低下)
            BUFF_SELF_REVIVE_CONTINUE,							// 独自バフ(吸血鬼のネックレス-ダメージを受けた時蘇生)
            GATE_TARGET_ELITE,
            MINION_RECAST_DOWN,									// ミニオン再召喚CT低減
			SKILL_MP_COST_DOWN,                                 // スキルMP消費量減少(乗算)
			SKILL_MP_COST_UP,                                   // スキルMP消費量増加(乗算)
			SKILL_PRIMARY_UP,									// スキル効果増加
			SKILL_SECONDARY_UP,                                 // 2値スキルの二次効果増加
			SKILL_RECAST_DISABLE,                               // スキル再使用規制適用外(スキルIDリストを使用)
			SKILL_UNLOCK,										// 特殊技能習得
			SKILL_3WAY_SHOT,                                    // 遠隔攻撃を3way散弾化
			SKILL_PIERCE,										// 遠隔攻撃を貫通化
			SKILL_ADD_BLEED,									// 遠隔攻撃にdot効果付加
			SKILL_COLLIDER_UP,                                  // 遠隔攻撃のコライダーサイズ増加
			SKILL_ARCANE_CHANGE,								// 特定スキルの属性を神秘属性に変換
			SKILL_HIT_DEF_DOWN,									// 遠隔攻撃を接触した敵DEFダウン

			/// <summary>
			/// Each session stat block lists double, triple and quadruple in that order, starting
			/// with MAX_HP_DOUBLE = 53. Within a block, multiplier level n sits at the block's
			/// first member + (n − 2): MAX_HP_QUADRUPLE = 53 + 2 = 55. The four blocks follow one
			/// another at 53, 56, 59 and 62.
			/// </summary>
			MAX_HP_DOUBLE,                                      // session用　HP最大値増加
			MAX_HP_TRIPLE,                                      // session用　HP最大値増加
			MAX_HP_QUADRUPLE,                                   // session用　HP最大値増加

			ATK_MATK_DOUBLE,                                    // session用　ATK,MATK増加(NormalAttackを強化)
			ATK_MATK_TRIPLE,                                    // session用　ATK,MATK増加(NormalAttackを強化)
			ATK_MATK_QUADRUPLE,                                 // session用　ATK,MATK増加(NormalAttackを強化)

			DEF_MDEF_DOUBLE,                                    // session用　DEF,MDEF増加
			DEF_MDEF_TRIPLE,                                    // session用　DEF,MDEF増加
			DEF_MDEF_QUADRUPLE,                                 // session用　DEF,MDEF増加

			MOVE_SPD_DOUBLE,                                    // session用　移動速度増加
			MOVE_SPD_TRIPLE,                                    // session用　移動速度増加
			MOVE_SPD_QUADRUIPLE,                                // session用　移動速度増加

			/// <summary>
			/// The resistance levels form three blocks of three: fire 65–67, cold 68–70, light
			/// 71–73. LVn is the block's LV1 value + n − 1; for example COLD_RES_UP_LV3 = 68 + 2 =
			/// 70.
			/// </summary>
			FIRE_RES_UP_LV1,                                    // session用　属性耐性増加
			FIRE_RES_UP_LV2,                                    // session用　属性耐性増加
			FIRE_RES_UP_LV3,                                    // session用　属性耐性増加
			COLD_RES_UP_LV1,                                    // session用　属性耐性増加
			COLD_RES_UP_LV2,                                    // session用　属性耐性増加
			COLD_RES_UP_LV3,                                    // session用　属性耐性増加
			LIGHT_RES_UP_LV1,                                   // session用　属性耐性増加
			LIGHT_RES_UP_LV2,                                   // session用　属性耐性増加
			LIGHT_RES_UP_LV3,                                   // session用　属性耐性増加

			/// <summary>
			/// Poison touch takes 74–76 and curse touch 77–79. Levels run LV1 to LV3 within each
			/// block, as in the resistance blocks above.
			/// </summary>
			POISON_TOUCH_LV1,                                   // session用　残HPに応じて状態異常付加
			POISON_TOUCH_LV2,                                   // session用　残HPに応じて状態異常付加
			POISON_TOUCH_LV3,                                   // session用　残HPに応じて状態異常付加
			CURSE_TOUCH_LV1,                                    // session用　残HPに応じて状態異常付加
			CURSE_TOUCH_LV2,                                    // session用　残HPに応じて状態異常付加
			CURSE_TOUCH_LV3,                                    // session用　残HPに応じて状態異常付加

			/// <summary>
			/// The enchant members fill 80–91 as four element blocks of three levels: fire, cold,
			/// freeze, shock. A member's value is 80 + block × 3 + (level − 1), so
			/// FREEZE_ENCHANT_LV2 = 80 + 2 × 3 + 1 = 87.
			/// </summary>
			FIRE_ENCHANT_LV1,                                   // session用　火炎属性付与
			FIRE_ENCHANT_LV2,                                   // session用　火炎属性付与
			FIRE_ENCHANT_LV3,                                   // session用　火炎属性付与
			COLD_ENCHANT_LV1,                                   // session用　冷気属性付与
			COLD_ENCHANT_LV2,                                   // session用　冷気属性付与
			COLD_ENCHANT_LV3,                                   // session用　冷気属性付与
			FREEZE_ENCHANT_LV1,                                 // session用　凍結付与
			FREEZE_ENCHANT_LV2,                                 // session用　凍結付与
			FREEZE_ENCHANT_LV3,                                 // session用　凍結付与
			SHOCK_ENCHANT_LV1,                                  // session用　痺れ付与
			SHOCK_ENCHANT_LV2,                                  // session用　痺れ付与
			SHOCK_ENCHANT_LV3,                                  // session用　痺れ付与

			/// <summary>
			/// The three immunities are the last members (92–94) and follow fire, cold, light
			/// order. A new member appended after them leaves every earlier value unchanged.
			/// </summary>
			IMMUNE_FIRE_DMG,                                    // session用　炎ダメージ無効
			IMMUNE_COLD_DMG,                                    // session用　冷気ダメージ無効
			IMMUNE_LIGHT_DMG,                                   // session用　雷撃ダメージ無効
		}

        /// <summary>
        /// PRIMARY 0 and SECONDARY 1 are also the values of SKILL_VALUE_TYPE. An int taken from one
        /// enum therefore names the same slot in the other.
        /// </summary>
        public enum BATTLE_PROPERTY_VALUE_TYPE                  // バトルプロパティ適用値(実数)
        {
            PRIMARY = 0,                                        // rate値
            SECONDARY,                                          // Prob値
        }

        /// <summary>
        /// NONE = -1 makes POISON 0 and CURSE, the last member, 38. The four status ailments take
        /// 0–3, and the stat buffs start at ATK_UP = 4.
        /// </summary>
        public enum BUFF_TYPE                                   // バフ
        {
            NONE = -1,
            POISON,                                             // 毒
            SLOW,                                               // 鈍化
            FROZEN,                                             // 凍結
            SHOCK,                                              // 痺れ

            ATK_UP,                                             // ATKアップ(物理・近接攻撃)
            MATK_UP,                                            // MATKアップ(魔法・遠隔攻撃)
            DEF_UP,                                             // DEFアップ(物理・近接防御)
            MDEF_UP,                                            // MDEFアップ(魔法・遠隔防御)
            FIRE_RES_UP,                                        // 火炎属性耐性アップ
            COLD_RES_UP,                                        // 冷気属性耐性アップ
            LIGHT_RES_UP,                                       // 雷撃属性耐性アップ
            ATK_SPD_UP,                                         // 攻撃速度アップ
            CAST_SPD_UP,                                        // 詠唱速度アップ
            MOVE_SPD_PERCENT_UP,                                // 移動速度アップ(%増加)

            /// <summary>
            /// The down block ATK_DOWN..MOVE_SPD_PERCENT_DOWN (14–23) lists the same ten stats in
            /// the same order as the up block ATK_UP..MOVE_SPD_PERCENT_UP (4–13). Each down member
            /// is its up member plus 10: DEF_UP 6 → DEF_DOWN 16. Adding a stat to only one block
            /// breaks the offset.
            /// </summary>
            ATK_DOWN,                                           // ATK低下
            MATK_DOWN,                                          // MATK低下
            DEF_DOWN,                                           // DEF低下
            MDEF_DOWN,                                          // MDEF低下
            FIRE_RES_DOWN,                                      // 火炎属性耐性ダウン
            COLD_RES_DOWN,                                      // 冷気属性耐性ダウン
            LIGHT_RES_DOWN,                                     // 雷撃属性耐性ダウン
            ATK_SPD_DOWN,                                       // 攻撃速度ダウン
            CAST_SPD_DOWN,                                      // 詠唱速度ダウン
            MOVE_SPD_PERCENT_DOWN,                              // 移動速度ダウン(%減少)
            BLEED,                                              // 出血(骸骨の弓)
            STUN,                                               // スタン(衛兵)
            MARKING,                                            // マーキング
            /// <summary>
            /// The enchant buffs take 27–29 in fire, cold, thunder order, matching
            /// FIRE_RES_UP..LIGHT_RES_UP (8–10) with an offset of 19.
            /// </summary>
            ENCHANT_FIRE,                                       // ステータスエンチャント:火炎
            ENCHANT_COLD,                                       // ステータスエンチャント:冷気
            ENCHANT_THUNDER,                                    // ステータスエンチャント:雷撃
            PARRY,                                              // ステータスエンチャント:パリィ

            AREA_ATTACK,										// 範囲攻撃

            INVINCIBLE,											// 無敵

            DMG_PERCENT_UP,                                     // 主に自身に与えるダメージ増加
            GATE_TRAVEL_ROCK,                                   // ゲートトラベルロック
            HEAT_SHIELD,                                        // 熱シールド(範囲火炎ダメージに変換)
            ENERGY_ARMOR,										// エネルギーアーマー(火炎・冷気ダメージ半減)
            FIRE_REVIVE,										// 死が二回訪れるスキルで習得(HPが0になった時に発動)
            CURSE,												// 呪い(呪い状態の対象に触れた時HP,MP減少)
        }

        /// <summary>
        /// With NONE at -1, values run DAMAGE_NORMAL 0 to FIRE_TRAP 5. The two damage kinds sit at
        /// 0 and 1, ahead of the heals at 2 and 3.
        /// </summary>
        public enum CMDVALUE_TYPE
        {
            NONE = -1,
            DAMAGE_NORMAL,                          // 通常ダメージ
            DAMAGE_CRITICAL,                        // クリティカルダメージ
            HEAL_HP,                                // HP回復
            HEAL_MP,                                // MP回復
            ADD_BUFF,                               // バフ・デバフ付与
            ENEMY_GATE,                             // 敵ミニオン発生ゲート
            FIRE_TRAP,                              // 罠
        }

        /// <summary>
        /// CLICK_L and CLICK_R take 0 and 1, so SLOT_n has the value n + 2 (SLOT_09 = 11). MAX = 12
        /// counts the real members, which makes it fit for sizing an array indexed by this enum.
        /// </summary>
        public enum CMD_INDEX
        {
            CLICK_L = 0,
            CLICK_R,
            SLOT_00,
            SLOT_01,
            SLOT_02,
            SLOT_03,
            SLOT_04,
            SLOT_05,
            SLOT_06,
            SLOT_07,
            SLOT_08,
            SLOT_09,
            MAX,
        }

        public enum CMD_TYPE
        {
            NONE = -1,
            SKILL,                                  // スキル
            ITEM,                                   // アイテム
        }

        public enum DATAMENU_MODE
        {
            SAVE = 0,
            LOAD,
        }

        /// <summary>
        /// Values run PHYSICS 0, ARCANE 1, FIRE 2, THUNDER 3, COLD 4. This is the order that the
        /// ADD_STATEBUFF members of BATTLE_PROPERTY_TYPE follow.
        /// </summary>
        public enum ELEMENTAL
        {
            NONE = -1,
            PHYSICS,                                    // 物理
            ARCANE,                                     // 神秘
            FIRE,                                       // 炎
            THUNDER,                                    // 雷
            COLD,                                       // 冷気
        }

        public enum GALLERY_MODE
        {
            SCENE_REPLAY,                           // シーン回想
            CG_VIEW,                                // CG回想
        }

        /// <summary>
        /// Values run EASY 0 to HELL 3, and MAX (4) counts them. A difficulty added just before MAX
        /// raises MAX along with it.
        /// </summary>
        public enum GAME_DIFF                       // 難易度(OptionMenuと連動しているので並び変えしない事)
        {
            EASY,
            NORMAL,
            NIGHTMARE,
            HELL,
            MAX
        }

        /// <summary>
        /// The adventure and UI phases each take three consecutive values in start, main, end
        /// order: ADV_START 3, ADV_MAIN 4, ADV_END 5, and UI_START 6 to UI_END 8. START + 1 is
        /// therefore MAIN and START + 2 is END.
        /// </summary>
        public enum GAME_STEP
        {
            GAME_INIT = 0,                      // 初期化
            GAME_MAIN,                          // メインゲーム
            GAME_MAPCHANGE,                     // マッチェン中
            ADV_START,                          // アドベンチャー開始
            ADV_MAIN,                           // アドベンチャー中
            ADV_END,                            // アドベンチャー終了
            UI_START,                            // UI開始
            UI_MAIN,                             // UI操作中
            UI_END,                              // UI終了
        }

        public enum ITEM_CATEGORY
        {
            NONE = -1,
            CONSUMABLE = 0,             // 消耗品
            EQUIP,                      // 装備品
            COLLECTABLE,                // コレクション
            VALUABLE,                   // 貴重品
        }

        /// <summary>
        /// Slots run WEAPON 0 to MINION 6. MAX (7) counts them, and the existing comment marks it
        /// as the size value.
        /// </summary>
        public enum ITEM_EQUIP_PARTS
        {
            NONE = -1,
            WEAPON,                         // 武器
            ARMOR,                          // 鎧
            GLOVE,                          // グローブ
            SHOES,                          // シューズ
            RING,                           // リング
            AMULET,                         // アミュレット
            MINION,                         // ミニオン
            MAX,                            // 要素数算出用
        }

        /// <summary>
        /// Rarities run COMMON 0 to SET 4, with MAX 5. The affix-count pairs, identification
        /// prices, repair multipliers and item colours further down are written in this same order.
        /// </summary>
        public enum ITEM_RARITY
        {
            COMMON = 0,                     // 白(コモン)
            MAGIC,                          // 青(マジック)
            EPIC,                           // 紫(エピック)
            LEGEND,                         // 橙(レジェンド)
            SET,                            // 緑(セット)
            MAX,                            // 要素数算出用
        }

        /// <summary>
        /// The equipment members WEAPON..MINION take 11–17, in the same order as ITEM_EQUIP_PARTS.
        /// Each ITEM_TYPE value is the ITEM_EQUIP_PARTS value + 11; for example RING is 4 + 11 =
        /// 15.
        /// </summary>
        public enum ITEM_TYPE
        {
            NONE = -1,
            HEAL_HP,                        // ヒーリングポーション
            HEAL_MP,                        // マジックポーション
            ADD_STR,                        // STR永続増加
            ADD_INT,                        // INT永続増加
            ADD_VIT,                        // VIT永続増加
            ADD_MND,                        // MND永続増加
            ADD_SKILLPOINT,                 // スキルポイント永続増加
            ADD_ELMRES,                     // 属性耐性永続増加
            SKILL_RESET,                    // 再世の巻物
            EQUIP_IDENT,                    // 鑑定の巻物
            MATERIAL_MINION,                // 素材ミニオン
            WEAPON,                         // 武器
            ARMOR,                          // 鎧
            GLOVE,                          // グローブ
            SHOES,                          // シューズ
            RING,                           // リング
            AMULET,                         // アミュレット
            MINION,                         // ミニオン
        }

        /// <summary>
        /// JP is set to 0 explicitly; EN follows at 1 and ZH_CN at 2.
        /// </summary>
        public enum LANG_SETTING
        {
            NONE = -1,
            JP = 0,                             // 日本語
            EN,                                 // 英語
            ZH_CN,                              // 簡体中国語
        }

        /// <summary>
        /// Actions run IDLE 0 to DEAD 6. DAMAGE and DEAD carry no comment, but they still take the
        /// values 3 and 6.
        /// </summary>
        public enum MAPCHAR_ACTION
        {
            IDLE = 0,                               // 動作終了
            RETURN_CAST,                            // 動作前詠唱
            MOVE,                                   // 移動中
            DAMAGE,
            SKILL,                                  // スキル実行中
            RETURN_EXEC,                            // 動作後硬直
            DEAD,
        }

        /// <summary>
        /// Directions go counterclockwise from U in 45-degree steps. A member's value × 45 gives
        /// the angle in its comment: DR is 5 × 45 = 225. MAX (8) counts the directions.
        /// </summary>
        public enum MAPCHAR_DIR
        {
            NONE = -1,
            U = 0,                                  // 上 0度
            UL,                                     // 左上 45度
            L,                                      // 左 90度
            DL,                                     // 左下 135度
            D,                                      // 下 180度
            DR,                                     // 右下 225度
            R,                                      // 右 270度
            UR,                                     // 右上 315度
            MAX,                                    // 要素数算出用
        }

        /// <summary>
        /// Values run NORMAL 0 to SUMMON_DECOY 5, so the two summon kinds are 4 and 5.
        /// </summary>
        public enum MAPCHAR_SUBTYPE
        {
            NONE = -1,
            NORMAL = 0,                             // 通常
            MINION,                                 // ミニオン(通常種)
            ELITE,                                  // エリート種
			ADV,									// アドベンチャー用
			SUMMON_NORMAL,							// 召喚種	
			SUMMON_DECOY,							// 囮
		}

        /// <summary>
        /// PLAYER takes 0 after NONE = -1, followed by ENEMY 1 and NPC 2.
        /// </summary>
        public enum MAPCHAR_TYPE
        {
            NONE = -1,
            PLAYER,                                 // プレイヤー
            ENEMY,                                  // 敵
            NPC,                                    // ノンプレイヤーキャラ(対話用)
        }

        /// <summary>
        /// Acts run ACT1 0 to ACT4 3, so act number n has the value n − 1.
        /// </summary>
        public enum MAP_ACT_CATEGORY
        {
            NONE = -1,
            ACT1 = 0,                               // 第一幕地域(路銀と疑惑)
            ACT2,                                   // 第二幕地域(沈黙と愚者)
            ACT3,                                   // 第三幕地域(お宝ゲー)
            ACT4,                                   // 第四幕地域(俺TUEEE)
        }

        /// <summary>
        /// Menus run TALK 0 to DEBUG_ITEM_CREATE 12. The debug entry is last, so removing it does
        /// not renumber any other menu.
        /// </summary>
        public enum NPC_MENU_TYPE
        {
            TALK = 0,                           // 会話(t_npc_menuテーブルのデータをshop_menu_idに設定する)
            STORAGE,                            // アイテム預かり所
            REST,                               // テント(HP MP全回復)
            SHOP,                               // ショップ
            EDIT_AFFIX,                         // 装備品付与
            WAYPOINT,                           // テレポート
            MAKE_MINION,                        // ミニオン作成
            COSTUME_CHANGE,                     // コスチューム変更
            MAP_PORTAL,                         // マップ間移動
            ITEM_IDENT,                         // 鑑定
            ITEM_REPAIR,                        // 修復
            QUEST_ORDER,                        // クエスト
            DEBUG_ITEM_CREATE,                  // デバッグ用アイテム生成

        }

        /// <summary>
        /// A, B and C take 0–2, with MAX 3 as their count. They pair by letter with the
        /// PLAYER_BASEPARAM_APT_* and PLAYER_ADD_BASEPARAM_APT_* constants.
        /// </summary>
        public enum PLAYER_PARAM_APT
        {
            A = 0,
            B,
            C,
            MAX,
        }

        /// <summary>
        /// MELEE 0 and CASTER 1 are the two roles; MAX (2) counts them.
        /// </summary>
        public enum PLAYER_ROLE
        {
            NONE = -1,
            MELEE = 0,                      // 近接攻撃
            CASTER,                         // 魔導攻撃
            MAX,                            // 最大数
        }

        /// <summary>
        /// ON_FLAG and OFF_FLAG take 0 and 1, and the two count-based targets take 2 and 3.
        /// </summary>
        public enum QUEST_TARGET_TYPE
        {
            NONE = -1,
            ON_FLAG = 0,                        // 指定ビットがONになる
            OFF_FLAG,                           // 指定ビットがOFFになる
            KILL_ENEMY,                         // 指定数の敵を倒す
            COLLECT_ITEM,                       // 指定数のアイテムを集める
        }

        /// <summary>
        /// The only member is given 1020 explicitly, which is below MAX_SCENARIO_FLAG (1024).
        /// </summary>
        public enum SCENARIO_FLAG
        {
            REWARD_A_GET = 1020,
        }

        /// <summary>
        /// ACTIVE is 0 and PASSIVE is 1. Calling ToString on these members yields "ACTIVE" and
        /// "PASSIVE", the same text as SKILL_PARAM_TYPE_ACTIVE and SKILL_PARAM_TYPE_PASSIVE.
        /// </summary>
        public enum SKILL_CATEGORY
        {
            NONE = -1,                          // 未設定
            ACTIVE,                             // アクティブ
            PASSIVE,                            // パッシブ
        }

        public enum SKILL_RECASTTYPE
        {
            NONE = -1,                          // 未設定
            ATTACK_SPD,                         // 攻撃速度
            CAST_SPD,                           // 詠唱速度
        }

        /// <summary>
        /// TIER_1..TIER_4 take 0–3, and BASE_SKILL is 4. The SKILL_LEARN_BASE_LV_TIER_* levels
        /// equal 1 + 3 × the tier's value: TIER_3 (2) gives 1 + 6 = 7.
        /// </summary>
        public enum SKILL_TIER
        {
            TIER_1 = 0,
            TIER_2,
            TIER_3,
            TIER_4,
            BASE_SKILL,
        }
        /// <summary>
        /// NORMAL_ATTACK is set to 0 and later members climb by one, to ADD_THUNDER_DMG_SHOCK_ELITE
        /// = 57. Inserting a skill type shifts every value after it.
        /// </summary>
        public enum SKILL_TYPE
        {
            NONE = -1,
            NORMAL_ATTACK = 0,
            BASESKILL,                                      // 基本移動攻撃
            MELEE_DOUBLE_DMG,                               // エペ-ダメージ2倍
            MELEE_AREA_DMG,                                 // 2連落雷
            MELEE_CHARGE_ATTACK,                            // チャージ攻撃
            MELEE_AREA_DMG_ADD_BUFF,                        // 火柱
            MELEE_SHOT_NORMAL,                              // 落雷
            MELEE_AREA_ADD_BUFF,                            // ウォークライ、悲鳴
            MELEE_AREA_DMG_REVENGE,                         // ヴァンガード
            TARGET_ADD_BUFF,                                // 混沌は膨張する
            CASTER_SHOT_NORMAL,                             // 基本遠隔攻撃(厚姿のクァール含む) 現状専用ID
            CASTER_SHOT_SLOW,                               // 鈍化弾
            CASTER_SHOT_MONEY,                              // 銅貨弾
            CASTER_TARGET_AREA_DMG,                         // アルカンブラスト
            CASTER_AREA_DMG,                                // エネルギーオーブ
            CASTER_FIRE_TRAP,                               // フレイムトラップ
            CASTER_TELEPORT,                                // テレポート
            CASTER_ENEMY_GATE,                              // デーモンゲート
            BUFF_SELF_NORMAL,                               // フィジカルリインフォース(専用ID)
            BUFF_SELF_ATK_UP_DEF_DOWN,                      // バーサーク
            BUFF_SELF_ENEMYCNT_ATK_MATK_UP,                 // 闘志は不屈
            BUFF_SELF_ENEMYCNT_DEF_MDEF_UP,                 // 負けないよ、僕
            BUFF_SELF_PRIMARY_TIME,                         // とっておきの逃げ時
            BUFF_SELF_ATK_MATK_UP,                          // 力を漲らせる
            SUMMON_MELEE,                                   // 戦友再起
            SUMMON_CASTER,                                  // 赫々たる大火力
            SUMMON_DECOY,                                   // 君は蜃気楼
            DAMAGE_DOUBLE_UP,                               // 破邪顕正
            DAMAGED_ENEMY_SKILLVALUE_UP,                    // 倒れぬ屍
            DRAIN_HP,                                       // ドレインヴァンパイア
            DRAIN_MP,                                       // ドレインマナ
            ATTACK_ELMRES_DOWN,                             // ブレイカー
            KILL_ENEMY_ATK_ATKSPD_UP,                       // 不退転
            KILL_ENEMY_DEF_MOVESPD_UP,                      // 戦勝の導き
            MINION_DMG_UP,                                  // 死力を尽くす
            DISABLE_DEAD,                                   // いつかきた道
            ATK_UP,                                         // 守護者の腕輪
            DEF_UP,                                         // 守護者の盾
            AUTORECV_MP_UP,                                 // 守護者の指輪
            /// <summary>
            /// The three _DMG_BUFF members take 39–41 and the three _DMG_BATTLEPROP members take
            /// 45–47. Both run fire, cold, thunder, six apart.
            /// </summary>
            ADD_FIRE_DMG_BUFF,                              // 烈火波濤
            ADD_COLD_DMG_BUFF,                              // 凍土は語る
            ADD_THUNDER_DMG_BUFF,                           // 王道は閃くもの
            FIRE_DMG_HEAT_SHIELD,                           // 焼身術
            FIRE_DMG_REVIVE,                                // 死が二回訪れる
            FIRE_DMG_TRAP,                                  // フレイムガーディアン
            ADD_FIRE_DMG_BATTLEPROP,                        // フレイムエンチャント
            ADD_COLD_DMG_BATTLEPROP,                        // 凍える刃のオーラ
            ADD_THUNDER_DMG_BATTLEPROP,                     // 電光石火
            MINION_SHOT_NORMAL,                             // ミニオン弓バリスタ
            MINION_HEAL_HP,                                 // ミニオン回復(天使)
            MINION_HEAL_MP,                                 // ミニオン回復(魔法少女)
            MINION_BUFF_ATK_MATK_UP,                        // ミニオンバフ(黒騎士)
            MINION_BUFF_DEF_MDEF_UP,                        // ミニオンバフ(銅騎士)
            MINION_BUFF_MOVESPEED_UP,                       // ミニオンバフ(商人)
            /// <summary>
            /// The four elite-only types are the last members (54–57).
            /// </summary>
            ADD_FIRE_DMG_ELITE,                             // 追加ダメージ：炎
            ADD_COLD_DMG_SLOW_ELITE,                        // 追加ダメージ(S)：冷気
            ADD_COLD_DMG_FROZEN_ELITE,                      // 追加ダメージ(F)：冷気
            ADD_THUNDER_DMG_SHOCK_ELITE,                    // 追加ダメージ：雷

        }

        public enum SKILL_VALUE_TYPE
        {
            PRIMARY = 0,
            SECONDARY,
        }

        public enum UI_AFFIX_EDIT_TYPE
        {
            AFFIX = 0,                              // 付与エフェクト
            MATERIAL,                               // 消費素材の消費数
        }

        public enum UI_DIALOG_MODE
        {
            RETURN_TITLE = 0,                           // タイトルに戻っていいか
            QUIT_GAME,                                  // ゲームを終了していいか
            RENEWGAME_DATA,                             // 周回データを削除して新しく始めていいか
            DELETE_DATA,                                // データを削除していいか
            SELECT_NEWGAME_DATA,                        // 周回データを削除して新しく始めるかを選択したい
            SELECT_DIFF,                                // 難易度を選択したい
        }

        /// <summary>
        /// Modes run NORMAL 0 to EDIT 4, and REAPIR is 3.
        /// </summary>
        public enum UI_INVENTORY_MODE
        {
            NORMAL = 0,                             // インベントリ表示
            STORAGE,                                // 預かり所表示
            SHOP,                                   // 購入画面モード
            REAPIR,                                 // 修復モード
            EDIT,                                   // ステータス詳細変更モード
        }

        public enum UI_ITEMSLOT_TYPE
        {
            INVENTORY,                          // インベントリアイテム
            EQUIP,                              // 装備夏アイテム
            STORAGE,                            // 預かり所アイテム
            SHOP,                               // ショップ売り物アイテム
        }

        /// <summary>
        /// With NONE at -1, modes run DASH_MODE 0 to DEBUG_ITEM_CREATE 15. The debug entry is last,
        /// so dropping it leaves the rest of the numbering unchanged.
        /// </summary>
        public enum UI_MODE
        {
            NONE = -1,
            DASH_MODE = 0,                          // ダッシュモードに変更
            RETURN_TOWN,                            // 街へ戻る
            INVENTORY,                              // インベントリ表示
            SKILL_TREE,                             // スキルツリー表示
            MAP_VIEW,                               // マップ表示 
            HOTKEY_SETUP,                           // ホットキー指定
            REST,                                   // 休息(HP MP回復)
            WAYPOINT,                               // ワープ
            COSTUME_CHANGE,                         // コスチューム変更
            PAUSE_MENU,                             // 一時中断(ゲームオプション)
            GAMEOVER,                               // ゲームオーバー
            TUTORIAL,                               // チュートリアル専用のメニュー
            ACHIEVE_VIEW,                           // 実績画面
            SHORTCUT_MOVE,                          // ショートカットで移動できるようにする
            QUIT_GAME,                              // ゲームを終了する
            DEBUG_ITEM_CREATE,                      // デバッグ用のアイテム生成画面
        }

        /// <summary>
        /// Each inventory/equip pair sits on an even and the following odd value:
        /// SELL_RARE_ITEM_INVENTORY 0 and SELL_RARE_ITEM_EQUIP 1, then the conversion pair at 2 and
        /// 3. CONVERSION_ALL is 4.
        /// </summary>
        public enum UI_NOTICE_TYPE
        {
            SELL_RARE_ITEM_INVENTORY = 0,                       // ソートでレア以上のアイテムを売却するか
            SELL_RARE_ITEM_EQUIP,                               // ソートでレア以上のアイテムを売却するか
            CONVERSION_HIGHGRADE_INVENTORTY,                    // ソートで上級装備（紫） → 至高合成（橙）へ 自動変換
            CONVERSION_HIGHGRADE_EQUIP,                         // ソートで上級装備（紫） → 至高合成（橙）へ 自動変換
            CONVERSION_ALL,                                     // 〇に合成・変換
        }

        public enum UI_PAUSEMENU_MODE
        {
            NORMAL = 0,                                     // ポーズメニュー
            QUIT_GAME,                                      // ゲームを終了する
        }

        // ====================
        // ---- 文字列 ----
        // ====================
        public const string STRING_ERROR       = "!ERROR";  // DB取得失敗時の文字列
        /// <summary>
        /// The text equals what ToString returns for any enum member named NONE, such as
        /// ELEMENTAL.NONE.
        /// </summary>
        public const string STRING_NONE        = "NONE";    // NONE指定の文字列

        /// <summary>
        /// The paths use forward slashes and carry no file extension. The two skill-object prefabs
        /// share the Prefabs/SkillObject folder.
        /// </summary>
        public const string RESOURCE_PATH_MAP                   = "Prefabs/Map";
        public const string RESOURCE_PATH_BASE_ENEMY            = "Prefabs/Enemy_Base";
        public const string RESOURCE_PATH_BASE_NPC              = "Prefabs/NPC_Base";
        public const string RESOURCE_PATH_BASE_PLAYER_MINION    = "Prefabs/PlayerMinion_Base";
        public const string RESOURCE_PATH_BASE_PLAYER_SUMMON    = "Prefabs/PlayerSummon_Base";
        public const string RESOURCE_PATH_BATTLE_EFFECT         = "Prefabs/BattleEffect";
        public const string RESOURCE_PATH_BASE_MAPITEM          = "Prefabs/MapItem_Base";
        public const string PATH_PIC_CHARSTATUS                 = "Textures/Pic/CharStatus";
        public const string PATH_MAPCHARACTER_ANIMATION         = "Textures/MapCharacter/Animation";
        public const string PATH_MAPCAMERA_CHILD                = "Prefabs/MapCameraChild";
        public const string RSRC_PATH_PREF_SKILLOBJ_MAIN        = "Prefabs/SkillObject/SkillObject_Main";
        public const string RSRC_PATH_PREF_SKILLOBJ_SHOT        = "Prefabs/SkillObject/SkillObject_Shot";

        /// <summary>
        /// Unity can load a scene by name only if a scene with exactly that name is in the build's
        /// scene list. Renaming a scene asset therefore needs a matching change here.
        /// </summary>
        public const string SCENE_NAME_GAME_UI          = "Game_UI";                // 戦闘シーン名称
        public const string SCENE_NAME_GAME_ADV         = "Game_Adv";               // アドベンチャーシーン名称
        public const string SCENE_NAME_GAME_MAP         = "Game_Map";               // メインシーン名称
        public const string SCENE_NAME_TITLE            = "Title";                  // タイトルシーン名称
        public const string SCENE_NAME_GALLERY          = "Gallery";                // ギャラリー画面シーン名称
        public const string SCENE_NAME_ENDING           = "Ending";                 // エンディング画面シーン名称

        public const string TAG_SCENE_MAIN_SCRIPT           = "SceneScript_Main";       // マップシーンのルートにアタッチしたTagと一致させる

        /// <summary>
        /// Unity compares tag strings exactly, case included, and each tag must exist in the
        /// project's tag list.
        /// </summary>
        public const string TAG_COLLIDER_CHAR_HIT           = "Collider_CharHit";           // マップ内キャラ被弾判定用コライダーのタグと一致させる
        public const string TAG_COLLIDER_CHAR_MOUSE         = "Collider_CharMouse";         // マップ内キャラマウス判定用コライダーのタグと一致させる
        public const string TAG_COLLIDER_MAPOBJ             = "Collider_MapObj";            // マップオブジェ判定用コライダーのタグと一致させる
        public const string TAG_COLLIDER_MAPCHANGE          = "Collider_MapChange";         // マップチェンジ判定用コライダーのタグと一致させる
        public const string TAG_MAPCHAR_DEADPARTS           = "MapChar_DeadParts";          // 死亡パーツのタグと一致させる
        public const string TAG_MAPCAMERA_CHILD_OBJ         = "MapCameraChildObj";          // MapCameraChildの接続先
        public const string TAG_ADV_BATTLEEFFECT            = "AdvBattleEffect";            // アドベンチャーＤａｍｅＥｆｆｅｃｔのタグ
        public const string TAG_UI_ITEMDESCRIPTION_AFFIX    = "UI_ItemDescription_Affix";   // 装備品アフィックス表示のペアレント
        public const string TAG_COLLIDER_ITEM_MOUSE         = "Collider_ItemMouse";         // マップ内アイテムマウス判定用コライダーのタグと一致させる
        public const string TAG_ADV_MAPITEM                 = "AdvMapItem";                 // アドベンチャーシーン用アイテムタグ
        public const string TAG_OBSTACLE_NOTSKILLHIT        = "Obstacle_NotSkillHit";       // スキル遮断物(遠隔攻撃のみ使用可)

        /// <summary>
        /// These are layer indices from 0 to 31, not bit masks. A mask built from them is 1
        /// &lt;&lt; 8 = 256 for obstacles, 1 &lt;&lt; 12 = 4096 for map tiles and 1 &lt;&lt; 4 = 16
        /// for UI.
        /// </summary>
        public const int LAYER_NUMBER_MAP_OBSTACLE  = 8;        // マップ障害物用レイヤー番号(Projectile設定で使用)
        public const int LAYER_NUMBER_MAPTILE       = 12;       // マップタイルレイヤー番号(NavMeshでnavMesh生成する際に編集)
        public const int LAYER_UI                   = 4;        // UI描画用レイヤー


        /// <summary>
        /// Input names are looked up in Unity's Input Manager. "Mouse ScrollWheel" is Unity's
        /// default axis name, and the other names must be defined there with identical spelling.
        /// </summary>
        public const string MOUSE_SCROLLWHEEL = "Mouse ScrollWheel";    // マウスホイール
        public const string BUTTON_CLICK_L = "LeftClick";               // 左クリック
        public const string BUTTON_CLICK_R = "RightClick";              // 右クリック
        /// <summary>
        /// HotKey00 to HotKey08 give nine hotkey buttons.
        /// </summary>
        public const string BUTTON_HOTKEY_00 = "HotKey00";
        public const string BUTTON_HOTKEY_01 = "HotKey01";
        public const string BUTTON_HOTKEY_02 = "HotKey02";
        public const string BUTTON_HOTKEY_03 = "HotKey03";
        public const string BUTTON_HOTKEY_04 = "HotKey04";
        public const string BUTTON_HOTKEY_05 = "HotKey05";
        public const string BUTTON_HOTKEY_06 = "HotKey06";
        public const string BUTTON_HOTKEY_07 = "HotKey07";
        public const string BUTTON_HOTKEY_08 = "HotKey08";
        public const string BUTTON_CHANGEMODE_DASH = "ChangeMode_Dash"; // ダッシュモードへ変更
        public const string BUTTON_RETURN_TOWN = "ReturnTown";          // 街へ帰還
        public const string BUTTON_OPEN_INVENTORY = "OpenInventory";    // インベントリ表示
        public const string BUTTON_OPEN_SKILLTREE = "OpenSkillTree";    // スキルツリー表示
        public const string BUTTON_OPEN_MAPVIEW = "OpenMapView";        // マップ表示
        public const string BUTTON_OPEN_ACHIEVE = "OpenAchieveMenu";        // 実績表示
        public const string BUTTON_OPEN_PAUSEMENU = "OpenPauseMenu";    // ゲームオプション画面
        public const string BUTTON_CHANGE_QUESTLOG = "ChangeQuestLog";  // 次のクエスト表示
        public const string BUTTON_CLOSE_UI = "CloseUI";                // パネル表示終了

        /// <summary>
        /// Slashes separate parent from child. Renaming Camera_Map, Canvas_CharDamage or MapChar in
        /// the scene would break every path below it here.
        /// </summary>
        public const string GAMEOBJ_MAP_MAINCAMERA          = "Camera_Map";                 // メインカメラ
        public const string GAMEOBJ_MAP_MINIMAPCAMERA       = "Camera_Map/Camera_MiniMap";  // MiniMap用カメラ(マップメインカメラの子)
        public const string GAMEOBJ_CANVAS_CHARDAMAGE       = "Canvas_CharDamage";          // ダメージ表示用キャンバスのハイエラルキーパス
        public const string GAMEOBJ_CHARDAMAGE_VALUE        = "Canvas_CharDamage/CharDamage_Value"; // ダメージゲームオブジェのハイエラルキーパス
        public const string GAMEOBJ_MAPCHAR_PLAYER          = "MapChar/Player";             // プレイヤーをぶら下げているオブジェ
        public const string GAMEOBJ_MAPCHAR_ENEMYS          = "MapChar/Enemys";             // 出現させた敵をぶら下げているオブジェ

        /// <summary>
        /// Animator parameter names must match the animator's parameters exactly, case included.
        /// </summary>
        public const string ANIM_PARAM_ISACT_IDLE   = "IsAct_Idle";     // IDLE状態
        public const string ANIM_PARAM_ISACT_SET    = "IsAct_Set";      // アクション事前硬直
        public const string ANIM_PARAM_ISACT_WALK   = "IsAct_Walk";     // 移動状態

        /// <summary>
        /// Direction parameters exist for U, UL, L, DL and D, which are five of the eight
        /// MAPCHAR_DIR directions.
        /// </summary>
        public const string ANIM_PARAM_ISDIR_U      = "IsDir_U";        // 向いている方向
        public const string ANIM_PARAM_ISDIR_UL     = "IsDir_UL";       // 向いている方向
        public const string ANIM_PARAM_ISDIR_L      = "IsDir_L";        // 向いている方向
        public const string ANIM_PARAM_ISDIR_DL     = "IsDir_DL";       // 向いている方向
        public const string ANIM_PARAM_ISDIR_D      = "IsDir_D";        // 向いている方向

        public const string SAVE_DATA_NAME          = "SaveData";
        public const string SAVE_ENCRYPT_PASSWORD   = "SAVE_ENCRYPT_PASSWORD_PLACEHOLDER";


        // ====================
        // ---- 数字 ----
        // ====================
        public const int SCREEN_WIDTH   = 1280;         // ゲームのウィンドウサイズ X
        /// <summary>
        /// 1280 × 720 is a 16:9 window.
        /// </summary>
        public const int SCREEN_HEIGHT  = 720;          // ゲームのウィンドウサイズ Y

        /// <summary>
        /// Inventory holds 90 items and storage holds 150, so a full transfer from inventory always
        /// has room in an empty storage.
        /// </summary>
        public const int MAX_SAVEDATA_NUM = 12;         // セーブデータの最大数
        public const int MAX_INVENTORY_NUM  = 90;       // インベントリの最大格納数
        public const int MAX_STORAGE_NUM    = 150;      // 預かり所の最大格納数

        public const float GAME_MAINCAM_SIZE        = 5f;       // メインカメラのズーム値
        public const float GAME_MAINCAM_POS_Z       = -10f;    // メインカメラのZ座標値

        /// <summary>
        /// These give names to 0 and 1 for places that keep flags as ints.
        /// </summary>
        public const int FALSE = 0;
        public const int TRUE = 1;

        public const int NEWGAME_MONEY = 100;       // 新規開始時の所持金

        /// <summary>
        /// Both are -1, the same value as every enum NONE member, so (int)ELEMENTAL.NONE ==
        /// DEFAULT_ID.
        /// </summary>
        public const int DEFAULT_ID = -1;                   // ID未設定
        public const int DEFAULT_INVALID_VALUE = -1;        // 無効値(未指定)

        #region アドベンチャー専用定義

        /// <summary>
        /// Message speeds lie between 0 and 1, rising in roughly equal thirds from SLOW (0) to
        /// NOWAIT (1).
        /// </summary>
        public const float ADV_MSG_SPEED_SLOW = 0.0f;        // セリフ表示速度　SLOW
        public const float ADV_MSG_SPEED_NORMAL = 0.33f;       // セリフ表示速度　NORMAL
        public const float ADV_MSG_SPEED_FAST = 0.66f;       // セリフ表示速度　FAST
        public const float ADV_MSG_SPEED_NOWAIT = 1.0f;        // セリフ表示速度　ウェイトなし

        /// <summary>
        /// OFF is the only negative auto-advance value, so a check for &lt; 0 separates it from
        /// SLOW, NORMAL and FAST (0 to 1).
        /// </summary>
        public const float ADV_AUTO_BR_SPEED_OFF = -1.0f;       // 改行自動送り　OFF
        public const float ADV_AUTO_BR_SPEED_SLOW = 0.0f;        // 改行自動送り　SLOW
        public const float ADV_AUTO_BR_SPEED_NORMAL = 0.5f;        // 改行自動送り　NORMAL
        public const float ADV_AUTO_BR_SPEED_FAST = 1.0f;        // 改行自動送り　FAST

        #endregion

        /// <summary>
        /// This is a double while the nearby timings are float. Assigning it to a float needs an
        /// explicit cast, because C# does not narrow double to float implicitly.
        /// </summary>
        public const double DEF_CHAR_ANIM_PLAYSPEED = 0.75;         // キャラクターアニメーション速度
        public const float DEF_EXEC_ATTACK_DEALY = 0.4f;            // 近接攻撃を実行した際に、0.4秒間攻撃判定がでるように

        /// <summary>
        /// SCENARIO_FLAG.REWARD_A_GET (1020) and UNLOCK_RETURN_TOWN_SCENARIO_FLAG (26) both fall
        /// below this limit.
        /// </summary>
        public const int MAX_SCENARIO_FLAG = 1024;                  // シナリオフラグの最大値(intの配列で管理しています)

        #region マップ移動定義

        /// <summary>
        /// The camera X position ranges from 8 to 10240 and Y from 5 to 10240. Both minimums are
        /// above zero.
        /// </summary>
        public const float MIN_MAP_MAINCAM_POS_X = 8.0f;       // マップメインカメラのポジション最小値 X
        public const float MIN_MAP_MAINCAM_POS_Y = 5.0f;       // マップメインカメラのポジション最小値 Y
        public const float MAX_MAP_MAINCAM_POS_X = 10240f;    // マップメインカメラのポジション最大値 X
        public const float MAX_MAP_MAINCAM_POS_Y = 10240f;    // マップメインカメラのポジション最大値 Y

        public const float RETURN_TOWN_CAST_TIME = 2.5f;        // 街へ戻る際の詠唱時間

        public const int NEWGAME_MAP_ID = 0;                    // 新規作成で始まるマップID
        /// <summary>
        /// Return-to-town and continue use the same map, 110. Return-to-town spawns at (22, 18),
        /// while continue spawns at (12.5, 18.25).
        /// </summary>
        public const int RETURN_TOWN_MAP_ID = 110;              // 街へ戻るのマップID
        public const float RETURN_TOWN_MAP_POS_X = 22f;         // 街へ戻る際のX座標
        public const float RETURN_TOWN_MAP_POS_Y = 18f;         // 街へ戻る際のY座標
        public const int UNLOCK_RETURN_TOWN_SCENARIO_FLAG = 26; // 街へ戻る機能を解禁

        public const int CONTINUE_MAP_ID = 110;
        public const float CONTINUE_MAP_POS_X = 12.5f;
        public const float CONTINUE_MAP_POS_Y = 18.25f;

        /// <summary>
        /// X and Y share 32, so a tile is square.
        /// </summary>
        public const int FOW_RESOLUTION_X = 32;                 // 32ピクセルで１マス相当(アニメーション/キャラ/マップタイル)これがピクセルパーフェクト
        public const int FOW_RESOLUTION_Y = 32;

        #endregion	//! マップ移動定義

        #region ウェイポイント移動定義

        public const float DEGREE_DIR_U     =   90f;            // 上
        public const float DEGREE_DIR_UL    =   135f;           // 左上
        public const float DEGREE_DIR_L     =   -180f;          // 左
        public const float DEGREE_DIR_DL    =   -135f;          // 左下
        public const float DEGREE_DIR_D     =   -90f;           // 下
        public const float DEGREE_DIR_DR    =   -45f;           // 右下
        public const float DEGREE_DIR_R     =   0f;             // 右
        public const float DEGREE_DIR_UR    =   45f;            // 右上


        #endregion	//! ウェイポイント移動定義

        #region プレイヤー定義

        public const int MAX_CMDLIST_SIZE_PLAYER = 11;          // プレイヤーマップキャラのコマンドリストの数
        public const int MAX_CMDLIST_SIZE_ENEMY = 8;            // エネミーマップキャラのコマンドリストの数

        /// <summary>
        /// Melee and caster IDs interleave (melee 0, 1, 4; caster 2, 3, 5), so a player's role
        /// cannot be read from a simple range check. PLAYER_ID_MAX (6) counts IDs 0–5.
        /// </summary>
        public const int PLAYER_ID_MELEE00 = 0;                 // プレイヤーの近接攻撃番号
        public const int PLAYER_ID_MELEE01 = 1;                 // プレイヤーの近接攻撃番号
        public const int PLAYER_ID_CASTER00 = 2;                // プレイヤーの魔導攻撃番号
        public const int PLAYER_ID_CASTER01 = 3;                // プレイヤーの魔導攻撃番号
        public const int PLAYER_ID_MELEE02 = 4;                 // プレイヤーの近接攻撃番号
        public const int PLAYER_ID_CASTER02 = 5;                // プレイヤーの魔導攻撃番号
        public const int PLAYER_ID_MAX = 6;                     // プレイヤーの最大数

        /// <summary>
        /// Summon IDs start at 1000, well outside the 0–5 player range, so the two sets never
        /// collide.
        /// </summary>
        public const int PLAYER_SUMMON_MELEE_ID = 1000;         // プレイヤー召喚物(戦友再起)のキャラクターID
        public const int PLAYER_SUMMON_CASTER_ID = 1001;        // プレイヤー召喚物(赫々たる大火力)のキャラクターID
        public const int PLAYER_SUMMON_DECOY_ID = 1002;         // プレイヤー召喚物(君は蜃気楼)のキャラクターID

        /// <summary>
        /// Each aptitude grade is half the one above it (2.0, 1.0, 0.5). The level-up values below
        /// use the same three numbers.
        /// </summary>
        public const float PLAYER_BASEPARAM_APT_A = 2.0f;       // 基礎パラメーター適正値　高
        public const float PLAYER_BASEPARAM_APT_B = 1.0f;       // 基礎パラメーター適正値　中
        public const float PLAYER_BASEPARAM_APT_C = 0.5f;       // 基礎パラメーター適正値　低

        public const float PLAYER_ADD_BASEPARAM_APT_A = 2.0f;   // レベルアップ時に加算される基礎パラメーター適正値　高
        public const float PLAYER_ADD_BASEPARAM_APT_B = 1.0f;   // レベルアップ時に加算される基礎パラメーター適正値　中
        public const float PLAYER_ADD_BASEPARAM_APT_C = 0.5f;   // レベルアップ時に加算される基礎パラメーター適正値　低

        public const string SKILL_PARAM_TYPE_ACTIVE = "ACTIVE"; // アクティブスキル 参照用の文字列
        public const string SKILL_PARAM_TYPE_PASSIVE = "PASSIVE";// パッシブスキル　参照用の文字列

        /// <summary>
        /// Each tier opens three levels after the one before it: 1, 4, 7 and 10.
        /// </summary>
        public const int SKILL_LEARN_BASE_LV_TIER_1 = 1;        // スキルレベル習得開始Lv(層)
        public const int SKILL_LEARN_BASE_LV_TIER_2 = 4;        // スキルレベル習得開始Lv(層)
        public const int SKILL_LEARN_BASE_LV_TIER_3 = 7;        // スキルレベル習得開始Lv(層)
        public const int SKILL_LEARN_BASE_LV_TIER_4 = 10;       // スキルレベル習得開始Lv(層)

        /// <summary>
        /// Attack and cast speed share a cap of 75 on a percentage scale.
        /// </summary>
        public const float MAX_PARAM_ATTACK_SPEED = 75f;        // 攻撃速度の割合最大値
        public const float MAX_PARAM_CAST_SPEED = 75f;          // 詠唱速度の割合最大値

        /// <summary>
        /// Resistance is kept between -100 and 75 percent, a span of 175 points.
        /// </summary>
        public const float MAX_PARAM_ELEMENTAL_RES = 75f;       // 属性耐性の最大値(%)
        public const float MIN_PARAM_ELEMENTAL_RES = -100f;     // 属性耐性の最小値(%)
        public const float ELEMENTAL_RES_MND_RATE = 0.15f;      // 属性耐性をMNDで割合上昇させる際のレート(MAGを耐性上限値に上昇)

        /// <summary>
        /// Elite escort counts lie between these two values, 2 and 3.
        /// </summary>
        public const int MAX_ELITE_ENEMY_MINION_COUNT = 3;      // エリート敵雑魚の独自を源泉した数(最大値)
        public const int MIN_ELITE_ENEMY_MINION_COUNT = 2;      // エリート敵雑魚の独自を源泉した数(最小値)

        /// <summary>
        /// The two bounds sit 10% either side of 1. Applied to a base of 100, the range is 90 to
        /// 110.
        /// </summary>
        public const float MIN_DEFAULT_DMG_RATE = 0.9f;         // ダメージ発生率の最小値
        public const float MAX_DEFAULT_DMG_RATE = 1.1f;         // ダメージ発生率の最大値

        /// <summary>
        /// Critical chance and critical damage are on a percentage scale: the default 5 means 5%.
        /// Chance is held between 0 and 65, and damage rate between 0 and 750 with a default of 30.
        /// </summary>
        public const float DEF_PLAYER_CRITICAL_CHANCE = 5f;     // プレイヤークリティカル発動率
        public const float MAX_CRITICAL_CHANCE = 65f;           // クリティカル発動率 最大値
        public const float MIN_CRITICAL_CHANCE = 0f;            // クリティカル発動率 最小値
        public const float DEF_PLAYER_CRITICAL_DMGRATE = 30f;   // プレイヤークリティカルダメージ割合
        public const float MAX_CRITICAL_DMGRATE = 750f;         // クリティカルダメージ割合 最大値
        public const float MIN_CRITICAL_DMGRATE = 0f;           // クリティカルダメージ割合 最小値

        /// <summary>
        /// The element ranges differ in width. Fire runs 1 to 1.25, cold 0.75 to 1, and thunder
        /// spans the widest, 0.1 to 1.75.
        /// </summary>
        public const float MIN_FIRE_DMG_RATE = 1f;              // 火炎属性ダメージ補正値の最小
        public const float MAX_FIRE_DMG_RATE = 1.25f;            // 火炎属性ダメージ補正値の最大

        public const float MIN_COLD_DMG_RATE = 0.75f;            // 冷気属性ダメージ補正値の最小
        public const float MAX_COLD_DMG_RATE = 1f;              // 冷気属性ダメージ補正値の最大

        public const float MIN_THUNDER_DMG_RATE = 0.1f;         // 落雷属性ダメージ補正値の最小
        public const float MAX_THUNDER_DMG_RATE = 1.75f;        // 落雷属性ダメージ補正値の最大
        
        /// <summary>
        /// Elite levels scale linearly. Resistance is 45 × level (45, 90, 135), poison and curse
        /// chance rise by 5 from 15, and curse value is 8 × level (8, 16, 24).
        /// </summary>
        public const float ELITE_PROP_RES_VALUE_LV1 = 45f;      // エリート特性 属性耐性上昇
        public const float ELITE_PROP_RES_VALUE_LV2 = 90f;      // エリート特性 属性耐性上昇
        public const float ELITE_PROP_RES_VALUE_LV3 = 135f;     // エリート特性 属性耐性上昇
        public const float ELITE_PROP_ADD_POISON_PROB_LV1 = 15f;        // エリート特性 毒状態発生
        public const float ELITE_PROP_ADD_POISON_PROB_LV2 = 20f;        // エリート特性 毒状態発生
        public const float ELITE_PROP_ADD_POISON_PROB_LV3 = 25f;        // エリート特性 毒状態発生
        public const float ELITE_PROP_ADD_CURSE_PROB_LV1 = 15f;         // エリート特性 呪い状態発生率
        public const float ELITE_PROP_ADD_CURSE_PROB_LV2 = 20f;         // エリート特性 呪い状態発生率
        public const float ELITE_PROP_ADD_CURSE_PROB_LV3 = 25f;         // エリート特性 呪い状態発生率
        public const int ELITE_PROP_ADD_CURSE_VALUE_LV1 = 8;            // エリート特性 呪い状態発生値
        public const int ELITE_PROP_ADD_CURSE_VALUE_LV2 = 16;           // エリート特性 呪い状態発生値
        public const int ELITE_PROP_ADD_CURSE_VALUE_LV3 = 24;           // エリート特性 呪い状態発生値

        /// <summary>
        /// HP and MP share a 6.5-second interval and a 0.04 rate. A rate of 0.04 of a 500 pool
        /// comes to 20 points per interval.
        /// </summary>
        public const float AUTO_RECOVERY_TIME_HP = 6.5f;       // HP,MP自動回復間隔
        public const float AUTO_RECOVERY_TIME_MP = 6.5f;       // HP,MP自動回復間隔
        public const float AUTO_RECOVERY_RATE_HP = 0.04f;       // プレイヤーHP自動回復割合
        public const float AUTO_RECOVERY_RATE_MP = 0.04f;       // プレイヤーMP自動回復割合
        /// <summary>
        /// 38 is also the value of BUFF_TYPE.CURSE, the highest BUFF_TYPE member.
        /// </summary>
        public const int BUFF_LIST_MAX = 38;                    // DB Tb_BuffTypeの最大値

        /// <summary>
        /// At 0.1 of the maximum, a target with 300 max HP loses 30 per poison hit.
        /// </summary>
        public const float BUFF_POISON_DMG_RATE = 0.1f;         // [毒]ダメージ割合(Max値からの割合)
        /// <summary>
        /// Shock chance is on the same percentage scale as the critical values, so 5 means 5%.
        /// </summary>
        public const float BUFF_SHOCK_PROBABILITY = 5f;         // [痺れ]発生確率
        public const float BUFF_SHOCK_RIGOR_TIME = 1f;          // [痺れ]硬直時間

        public const float DEF_USE_ITEM_RECASTTIME = 4.5f;      // アイテムの初期再使用までの秒数

        #endregion	//! プレイヤー定義

        #region アイテム定義


        /// <summary>
        /// Item levels run 1 to 65.
        /// </summary>
        public const int MIN_ITEM_LV = 1;                       // アイテムが装備条件に適用するレベルの最小値
        public const int MAX_ITEM_LV = 65;                      // アイテムが装備条件に適用するレベルの最大値
        public const int MAX_ITEM_AFFIX_COUNT = 6;              // アイテムのアフィックス最大数(DB定義)
        /// <summary>
        /// The per-rarity affix ranges do not overlap for COMMON (0–1), MAGIC (2–3) and EPIC (4–5).
        /// LEGEND and SET both fix the count at 6, which equals MAX_ITEM_AFFIX_COUNT.
        /// </summary>
        public const int MIN_ITEM_AFFIX_COUNT_COMMON = 0;       // アイテムのアフィックス付与最小数(コモン)
        public const int MAX_ITEM_AFFIX_COUNT_COMMON = 1;       // アイテムのアフィックス付与最大数(コモン)
        public const int MIN_ITEM_AFFIX_COUNT_MAGIC = 2;        // アイテムのアフィックス付与最小数(マジック)
        public const int MAX_ITEM_AFFIX_COUNT_MAGIC = 3;        // アイテムのアフィックス付与最大数(マジック)
        public const int MIN_ITEM_AFFIX_COUNT_EPIC = 4;         // アイテムのアフィックス付与最小数(エピック)
        public const int MAX_ITEM_AFFIX_COUNT_EPIC = 5;         // アイテムのアフィックス付与最大数(エピック)
        public const int MIN_ITEM_AFFIX_COUNT_LEGEND = 6;       // アイテムのアフィックス付与最小数(レジェンド)
        public const int MAX_ITEM_AFFIX_COUNT_LEGEND = 6;       // アイテムのアフィックス付与最大数(レジェンド)
        public const int MIN_ITEM_AFFIX_COUNT_SET = 6;          // アイテムのアフィックス付与最小数(セット品)
        public const int MAX_ITEM_AFFIX_COUNT_SET = 6;          // アイテムのアフィックス付与最大数(セット品)
        /// <summary>
        /// Drop torque is picked between MIN_ITEMDROP_TORQUE (1) and MAX_ITEMDROP_TORQUE (1.5),
        /// with a downward force of 10.
        /// </summary>
        public const float ITEMDROP_FORCE = 10f;                // アイテムドロップの付与下方向力
        public const float MAX_ITEMDROP_TORQUE = 1.5f;          // アイテムドロップの付与回転量(max)
        public const float MIN_ITEMDROP_TORQUE = 1f;            // アイテムドロップの付与回転量(min)

        /// <summary>
        /// Identification multipliers are ints and follow ITEM_RARITY order from COMMON to LEGEND.
        /// The repair multipliers below are floats in the same order.
        /// </summary>
        public const int IDENT_PRICE_COMMON = 15;               // 鑑定費用(倍率)
        public const int IDENT_PRICE_MAGIC = 18;                // 鑑定費用(倍率)
        public const int IDENT_PRICE_EPIC = 21;                 // 鑑定費用(倍率)
        public const int IDENT_PRICE_LEGEND = 25;               // 鑑定費用(倍率)

        public const float REPAIR_PRICE_COMMON = 1f;          // 修理費用(倍率)
        public const float REPAIR_PRICE_MAGIC = 1.25f;          // 修理費用(倍率)
        public const float REPAIR_PRICE_EPIC = 1.5f;          // 修理費用(倍率)
        public const float REPAIR_PRICE_LEGEND = 2f;          // 修理費用(倍率)

        /// <summary>
        /// On the same percentage scale, 5 means a 5% chance.
        /// </summary>
        public const float MAKE_MINION_LEGEND_PROBABILITY = 5f;    //ミニオン合成で％レジェンド発生

        /// <summary>
        /// Color32 takes red, green, blue and alpha as bytes from 0 to 255. Every colour here has
        /// alpha 255, fully opaque, and the five follow ITEM_RARITY order.
        /// </summary>
        public static readonly Color32 ITEM_COLOR_COMMON = new Color32(255, 255, 255, 255);
        public static readonly Color32 ITEM_COLOR_MAGIC = new Color32(128, 255, 255, 255);
        public static readonly Color32 ITEM_COLOR_EPIC = new Color32(255, 128, 255, 255);
        public static readonly Color32 ITEM_COLOR_LEGEND = new Color32(255, 128, 64, 255);
        public static readonly Color32 ITEM_COLOR_SET = new Color32(64, 255, 64, 255);
        #endregion	//! アイテム定義

        #region エリート敵定義

        // エリート敵もMinionを参照しているため、変数が重複しています。
        public const float ELITE_MAXHP_RATE = 2f;               // エリートの最大HP割合
        /// <summary>
        /// A multiplier of 1 leaves ATK, MATK and move speed unchanged. With the others, 400 max HP
        /// becomes 800, 80 DEF becomes 100, and 100 experience becomes 250.
        /// </summary>
        public const float ELITE_ATK_MATK_RATE = 1f;            // エリートのATK,MATK割合
        public const float ELITE_DEF_MDEF_RATE = 1.25f;         // エリートのDEF,MDEF割合
        public const float ELITE_MOVESPD_RATE = 1f;             // 移動速度割合
        public const float ELITE_EXP_RATE = 2.5f;               // 経験値割合

        #endregion	//! エリート敵定義

        #region アフィックス式装備品強化定義

        /// <summary>
        /// Each affix swap consumes five material items.
        /// </summary>
        public const int EDITMATERIAL_UPGRADE_COST = 5;         // アフィックス入れ替えの合成用素材消費数(2018/06/26追加)

        #endregion	//! アフィックス式装備品強化定義

        #region プレイヤー属性耐性

        // 属性耐性初期値（モード）
        public const float PLAYER_ELMRES_EASY = 50;				// 難易度イージー
        public const float PLAYER_ELMRES_NIGHTMARE = 40;		// 難易度ナイトメア
        public const float PLAYER_ELMRES_HELL = 80;				// 難易度ヘル

        #endregion	//! プレイヤー属性耐性
    }
}
