/*
 * Holds per map level rows in a ScriptableObject as named sheets of Param entries; it holds data
 * only.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_MapLv : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int mapLv;
        public int minItemLv;
        public int maxItemLv;
        public float itemDropProbability;
        /// <summary>
        /// The four rarity chances are independent floats; nothing here makes them sum to any
        /// total.
        /// </summary>
        public float rarityProbability_magic;
        public float rarityProbability_epic;
        public float rarityProbability_legend;
        public float rarityProbability_set;
        public int minElitePropertyCount;
        public int maxElitePropertyCount;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
