/*
 * Holds item affix rows in a ScriptableObject as named sheets of Param entries; no logic lives
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_ItemAffix : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string battlePropertyType;
        public int unique_id;
        public int itemLv;
        public string equipType;
        public float probability;
        public bool isEditable;
        /// <summary>
        /// These two bools sit beside float ranges; this class stores them and does not act on
        /// them.
        /// </summary>
        public bool isFloatPrimaryValue;
        public bool isFloatSecondaryValue;
        /// <summary>
        /// The eight value fields form a grid: minimum and maximum of a primary and a secondary
        /// value, each given at the minimum and maximum level.
        /// </summary>
        public float minPrimaryValue_minLv;
        public float maxPrimaryValue_minLv;
        public float minPrimaryValue_maxLv;
        public float maxPrimaryValue_maxLv;
        public float minSecondaryValue_minLv;
        public float maxSecondaryValue_minLv;
        public float minSecondaryValue_maxLv;
        public float maxSecondaryValue_maxLv;
        public string[] description_jp;
        public string[] description_en;
        public string[] description_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
