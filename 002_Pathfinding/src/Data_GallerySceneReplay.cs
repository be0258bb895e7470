/*
 * Holds gallery scene replay rows in a ScriptableObject as named sheets of Param entries; the
 * class has no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_GallerySceneReplay : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string thumbName;
        public string advLabel;
        public string costume;
        public int galleryNumber;
        /// <summary>
        /// Unlike several other tables here, these descriptions are single strings rather than
        /// arrays.
        /// </summary>
        public string description_jp;
        public string description_en;
        public string description_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
