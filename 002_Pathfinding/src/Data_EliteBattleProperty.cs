/*
 * Stores elite battle property rows in a ScriptableObject as named sheets of Param entries; it
 * holds data only.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_EliteBattleProperty : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        /// <summary>
        /// Each row carries id and unique_id as separate ints; nothing in this class requires
        /// either to be distinct.
        /// </summary>
        public int unique_id;
        public string battlePropertyType;
        public string dispName_jp;
        public string dispName_en;
        public string dispName_zhcn;
        public int mapLv;
        public bool isInheritMinion;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
