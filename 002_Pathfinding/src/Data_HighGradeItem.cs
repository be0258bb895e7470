/*
 * Stores high grade item rows in a ScriptableObject, grouped into named sheets of Param entries,
 * with no code beyond the fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_HighGradeItem : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public int baseItem_id;
        public string name_jp;
        public string name_en;
        public string name_zhcn;
        public string rarity;
        public string icon_path;
        public string icon_spriteName;
        public int minItemLv;
        public float probability;
        /// <summary>
        /// affix_id is an int array, so one row may list any number of affix ids, including none.
        /// </summary>
        public int[] affix_id;
        public string flavor_jp;
        public string flavor_en;
        public string flavor_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
