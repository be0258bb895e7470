/*
 * Holds rows shaped like Data_EliteBattleProperty minus unique_id and the zhcn name, grouped into
 * named sheets of a ScriptableObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_param : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string battlePropertyType;
        public string dispName_jp;
        public string dispName_en;
        public int mapLv;
        public bool isInheritMinion;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
