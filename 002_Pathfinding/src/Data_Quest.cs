/*
 * Keeps quest rows in a ScriptableObject as named sheets of Param entries with flags, rewards, a
 * next quest id and target arrays; the class holds data only.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Quest : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int quest_id;
        public string name_jp;
        public string name_en;
        public string name_zhcn;
        public bool isMainQuest;
        public int open_flag;
        public int cleared_flag;
        public int rewardItem_id;
        public int rewardMoney;
        public int rewardExp;
        public int reportChar_id;
        public string clearedAdv_label;
        public int nextQuest_id;
        /// <summary>
        /// Quest targets are three arrays of type, id and value; the class keeps them as separate
        /// fields and does not check that their lengths agree.
        /// </summary>
        public string[] target_type;
        public int[] target_id;
        public int[] target_value;
        public string[] description_jp;
        public string[] description_en;
        public string[] description_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
