/*
 * Keeps item rows in a ScriptableObject as named sheets of Param entries covering names, prices,
 * icons, category strings, level and durability ranges and text; the class holds data only.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Item : ScriptableObject {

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
        /// <summary>
        /// Each row has a second set of jp, en and zhcn names beside the normal names.
        /// </summary>
        public string unidentifiedName_jp;
        public string unidentifiedName_en;
        public string unidentifiedName_zhcn;
        public bool isStack;
        public float baseBuyPrice;
        public float baseSellPrice;
        public string icon_path;
        public string icon_spriteName;
        public float iconScale_x;
        public float iconScale_y;
        public string category;
        public string type;
        public string role;
        /// <summary>
        /// Item level, level value and durability each come as a min and max pair; no check here
        /// keeps min at or below max.
        /// </summary>
        public int minItemLv;
        public int maxItemLv;
        public float minLvValue;
        public float maxLvValue;
        public int minDurability;
        public int maxDurability;
        public int useEffect_id;
        public float dropProbability;
        public bool isShop;
        public int shopOpenFlagIdx;
        public int defaultRarity;
        /// <summary>
        /// Descriptions are arrays while flavor text is a single string per jp, en and zhcn
        /// variant.
        /// </summary>
        public string[] description_jp;
        public string[] description_en;
        public string[] description_zhcn;
        public string flavor_jp;
        public string flavor_en;
        public string flavor_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
