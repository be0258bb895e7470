/*
 * Holds tutorial rows in a ScriptableObject; each named sheet lists Param entries with an id, jp,
 * en and zhcn names and an advLabel string.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Tutorial : ScriptableObject {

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
        public string advLabel;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
