/*
 * Holds one save slot's game state as plain data: map and difficulty, player levels and
 * experience, money, equipment, inventory and storage, skills, per-map item, character, fog and
 * spawner records, quests, flags, tutorials, achievements and play time. The smaller structs below
 * are the element types of its lists and fields. None of these types has methods, so the code that
 * fills and reads them does all the work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Because SaveData is a struct, copying it copies its numbers and flags. Its arrays and lists
    /// are references, so a copy and the original share them. A default SaveData has every array
    /// and list null.
    /// </summary>
    public struct SaveData
    {
        public int saveDataIndex;

        public int currentMapID;
        public DEFINE.GAME_DIFF gameDiff;
        public bool isDashMode;

        public int[] playerLv;
        public int[] playerNowExp;
        public int money;

        /// <summary>
        /// Two-dimensional array, so each lookup needs both indices, e.g. playerEquips[i, j].
        /// </summary>
        public ItemState[,] playerEquips;
        public List<ItemState> inventoryList;
        public List<ItemState> storageList;

        public int[] skillPoint;
        public List<SkillState> skillStateList;

        public List<MapItemState> mapItemStateList;
        public List<CharacterState> characterStateList;
        public List<SaveMapFogState> mapFogStateList;


        public bool isSetNewGame; //최초로 해당 개발 버전에서 처음으로 정의되는 세이브 파일을 만들었는지 (최신 버전 세이브 파일 검사)
        public List<SpawnerState> enemySpawnerStateList;


        public bool[] scenarioFlags;
        public SavedMap savedPortalMap;
        public List<SavedMap> savedWaypointList;
        public int[] makeMinionCount;
        public bool[] isUnlockCostume;

        public bool isChangeClassUnEquip;
        public bool isConversionHighGrade;
        public bool isMinimumQuestLogUI;

        public List<QuestState> questStateList;
        public List<int> clearedQuestIDLIst;

        public List<Command> savedCommandList;
        public int[] editAffixMaterials;

        public float playTime;
        /// <summary>
        /// Left unset, this is DateTime.MinValue.
        /// </summary>
        public DateTime dateTime;

        public int player_id;
        public int actNum;
        public int roundCount;
        public bool isGameOver;
        public bool isNotSaleQuestItems;

        public List<TutorialState> tutorialStateList;


        public PlayingState playingState;

        public bool[] clearedGameDiff;

        public List<AchieveState> achieveStateList;

        public int addStr;
        public int addInt;
        public int addVit;
        public int addMnd;
        public int addElmRes;
    }

    /// <summary>
    /// 맵별 포그 정보를 저장하기 위해 GridMap을 한 번만 갱신해주면 된다.
    /// 최초 저장시에만 생성해주면 될듯.
    /// </summary>
    public struct SaveMapFogState
    {
        public int map_id;
        public int[] fogValues;
    }

    [Serializable]
    public struct SavedMap
    {
        public int map_id;
        public float pos_x;
        public float pos_y;
    }

    /// <summary>
    /// Pairs a flag index with its value, whereas scenarioFlags in SaveData uses the array position
    /// as the index.
    /// </summary>
    [Serializable]
    public struct ScenarioFlagState
    {
        public int idx;
        public bool state;
    }

    [Serializable]
    public struct SkillState
    {
        /// <summary>
        /// 스킬ID
        /// </summary>
        public int skill_id;

        /// <summary>
        /// 스킬 레벨
        /// </summary>
        public int skill_lv;
    }

    [Serializable]
    public struct SpawnerState
    {
        public int map_id;
        public int spawner_id;
    }

    public struct TutorialState
    {
        public int id;
        public bool isPassed;
    }

    public struct UnlockGallery
    {
        public int id;
        public bool isUnlocked;
    }
}
