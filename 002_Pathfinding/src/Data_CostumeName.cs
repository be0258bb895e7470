/*
 * Holds costume name rows in an asset: named sheets, each listing Param entries that pair a
 * player_id with a name_jp string.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_CostumeName : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int player_id;
        public string name_jp;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
