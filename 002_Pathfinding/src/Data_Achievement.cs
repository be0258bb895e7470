/*
 * Stores achievement rows as a Unity asset: the asset holds a list of named sheets, each sheet
 * holds a list of Param rows, and the class only holds data with no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Achievement : ScriptableObject {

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
        public string type;
        public int value;
        public string[] description_jp;
        public string[] description_en;
        public string[] description_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
