/*
 * Holds buff rows in a ScriptableObject, grouped into named sheets that each list Param entries;
 * the class has no methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Buff : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string name_jp;
        public string name_en;
        public string name_zhcn;
        public string icon_path;
        public string icon_spriteName;
        public string type;
        public bool isDuplicate;
        public bool isOverWrite;
        public float defaultTime;
        public float intervalTime;
        public int effect_id;
        /// <summary>
        /// The jp, en and zhcn announce arrays are separate fields, so nothing in this class ties
        /// their lengths or order to each other.
        /// </summary>
        public string[] announce_jp;
        public string[] announce_en;
        public string[] announce_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
