/*
 * Stores UI text rows in an asset as named sheets of Param entries, each pairing an int id with
 * jp, en and zhcn text.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_UIText : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string text_jp;
        public string text_en;
        public string text_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
